/*
 * Adds form behaviour to the validation view model: a mode (new or existing), a dirty flag, a
 * close flow that asks before discarding edits, and a task menu with create, open and delete
 * entries. After OnInitialize subscribes MonitorChanges, any property change whose name is not in
 * NonDirtyFields marks the form dirty, and OnShutdown removes that subscription. Close,
 * CloseWithoutSave and Delete set InternalShutdown before closing. CanShutdown allows shutdown
 * only when that flag is set and the form is not dirty. Two forms of the same runtime type that
 * are both in New mode compare equal and share a hash code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Castle.Core;
using PELVELIO.Presentation.LocalResources;
using PELVELIO.Presentation.Utility;
using StructureMap;
using Action = System.Action;

namespace PELVELIO.Presentation.ViewModels
{
    /// <summary>
    /// For individual for validation, dirty, save feature
    /// </summary>
    internal abstract class FormViewModel : ValidationViewModel
    {
        #region Fields
        private FormMode _formMode;
        private bool _dirty;
        /// <summary>
        /// Property names whose change notifications do not mark the form dirty. It is filled in
        /// OnInitialize, and subclasses can reach it through NonDirtyFields.
        /// </summary>
        private IList<string> _nonDirtyFields = new List<string>();
        #endregion

        #region Properties
        protected IList<string> NonDirtyFields
        {
            get { return _nonDirtyFields; }
            set { _nonDirtyFields = value; }
        }
        public FormMode Mode
        {
            get
            {
                return _formMode;
            }
            // Raises a change for "Mode", which is not in NonDirtyFields, so changing the mode
            // after initialization marks the form dirty. The constructor's assignment runs before
            // MonitorChanges is subscribed, so it leaves the form clean.
            protected internal set
            {
                _formMode = value;
                NotifyOfPropertyChange(() => Mode);
            }
        }
        public bool IsFormNew
        {
            get { return _formMode == FormMode.New; }
        }

        protected virtual string TaskMenuManageRecordsTitle
        {
            get { return GlobalRes.ManageRecords; }
        }
        #endregion

        #region Constructors
        protected FormViewModel(FormMode mode)
        {
            Mode = mode;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Handler for this object's own PropertyChanged event. The name check is an exact,
        /// case-sensitive string match against NonDirtyFields.
        /// </summary>
        protected void MonitorChanges(object sender, PropertyChangedEventArgs e)
        {
            if (!NonDirtyFields.Contains(e.PropertyName))
                Dirty = true;
        }
        #endregion

        #region Protected Methods
        protected override void OnInitialize()
        {
            base.OnInitialize();
            this.PropertyChanged += MonitorChanges;
            NonDirtyFields.Add("Parent");
            NonDirtyFields.Add("IsActive");
            // "Dirty" must stay excluded. Dirty's setter raises its own change, so without this
            // entry the handler would set Dirty again on every notification without end.
            NonDirtyFields.Add("Dirty");
            NonDirtyFields.Add("IsInitialized");
            // IsValid and ValidationErrors are raised by SetValidationError, so validation updates
            // on their own never dirty the form.
            NonDirtyFields.Add("IsValid");
            NonDirtyFields.Add("ValidationErrors");
            NonDirtyFields.Add("DisplayName");
        }

        protected override void OnShutdown()
        {
            base.OnShutdown();
            this.PropertyChanged -= MonitorChanges;
        }

        protected override void OnInitializeTaskMenu()
        {
            base.OnInitializeTaskMenu();

            TaskMenuSection taskMenuSection0 =
                new TaskMenuSection { Title = TaskMenuManageRecordsTitle };

            taskMenuSection0.MenuItems.Add(new TaskMenuItem
            {
                Caption = GlobalRes.CreateNewRecord,
                Action = Create,
                CanExecute = CanCreate
            });

            taskMenuSection0.MenuItems.Add(new TaskMenuItem
            {
                Caption = GlobalRes.OpenAnExistingRecord,
                Action = Open,
                CanExecute = CanOpen
            });

            // The delete entry sits in an untitled section that starts hidden. It shows only once
            // something sets Visibility on this section.
            TaskMenuSection taskMenuSection1 =
                new TaskMenuSection { Title = "", Visibility = false };
            taskMenuSection1.MenuItems.Add(new TaskMenuItem
            {
                Caption = GlobalRes.DeleteRecord,
                Action = Delete,
                CanExecute = CanDelete,
            });

            // Inserting at indexes 0 and 1 puts these two sections ahead of any sections the base
            // method added.
            TaskMenuSections.Insert(0, taskMenuSection0);
            TaskMenuSections.Insert(1, taskMenuSection1);
        }
        #endregion        

        #region Object Overrides
        public override bool Equals(object obj)
        {
            var equal = base.Equals(obj);

            // base.Equals compares ValidationEntity. If that fails, two forms of the same runtime
            // type still count as equal when both are in New mode, even if their entities differ.
            if (!equal && (obj != null) && (this.GetType() == obj.GetType()))
            {
                FormViewModel formVm = (FormViewModel)obj;

                if ((this.Mode == FormMode.New) && (formVm.Mode == FormMode.New))
                    equal = true;

            }

            return equal;
        }

        public override int GetHashCode()
        {
            // New-mode forms hash by runtime type, which keeps hashing consistent with the
            // New-mode rule in Equals. Other modes fall back to the entity's hash.
            return Mode == FormMode.New ? GetType().GetHashCode() : base.GetHashCode();
        }
        #endregion

        #region Public Methods
        public virtual void Save()
        {
            Mediator.Instance.NotifySubscribers(MediatorMessages.RefreshTaskMenu, null);
            // The form stays dirty while validation errors remain, so a later Close still asks for
            // confirmation.
            Dirty = !IsValid;
        }
        public virtual bool CanOpen()
        {
            return true;
        }
        public virtual void Open()
        {
        }

        public override void Close()
        {
            // Set first so that CanShutdown permits the base close, both in the non-dirty branch
            // and after a successful save.
            InternalShutdown = true;
            if (Dirty)
            {
                IDialogManager dialogManager = ObjectFactory.GetInstance<IDialogManager>();

                MessageBoxResult result = dialogManager.ShowMessage(
                    GlobalRes.FormViewModelCloseConfirm,
                    DisplayName, MessageBoxButton.YesNoCancel, MessageBoxImage.None);

                if (result == MessageBoxResult.Yes)
                {
                    // ValidateAll recomputes the error list. When it passes, Save leaves Dirty
                    // false and the close goes through; when it fails, the form stays open and
                    // dirty.
                    if (ValidateAll())
                    {
                        Save();
                        base.Close();                        
                    }
                } 
                else if (result == MessageBoxResult.No)
                {
                    CloseWithoutSave();
                } 
                else 
                {
                    // Cancel keeps the form open and clears the flag, so CanShutdown refuses
                    // shutdown.
                    InternalShutdown = false;                    
                }
            }
            else
            {
                base.Close();
            }
        }

        /// <summary>
        /// Close without check Dirty, if it is dirty, all the modifications will be cancelled.
        /// </summary>
        public void CloseWithoutSave()
        {
            InternalShutdown = true;
            // Clearing Dirty here is what lets CanShutdown return true for the base close.
            Dirty = false;
            base.Close();
        }

        public virtual void Create()
        {
        }

        public virtual bool CanCreate()
        {
            if (Mode == FormMode.New)
            {
                return false;
            }
            return true;
        }

        public bool Dirty
        {
            get
            {
                return _dirty;
            }
            set
            {
                _dirty = value;
                NotifyOfPropertyChange(() => Dirty);

            }
        }

        private bool InternalShutdown { get; set; }

        public override bool CanShutdown()
        {
            // Both conditions are required: a close started through Close, CloseWithoutSave or
            // Delete, and no unsaved changes.
            return !Dirty && InternalShutdown;
        }
        public virtual bool CanPrint()
        {
            return false;
        }
        public virtual void Print()
        {
        }
        public virtual void ExportToExcel()
        {
        }
        public virtual bool CanExportToExcel()
        {
            return false;
        }
        public virtual void ExportToPdf()
        {
        }
        public virtual bool CanExportToPdf()
        {
            return false;
        }

        public virtual void Delete()
        {
            InternalShutdown = true;
            // Deletes the bound entity before closing. The form then closes without prompting,
            // even if it was dirty.
            ValidationEntity.Delete();
            CloseWithoutSave();
        }

        public virtual bool CanDelete()
        {
            // Delete, like Create, is unavailable while the form is in New mode.
            if (Mode == FormMode.New)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region Helper Methods        
        protected void DisposeList<T>(IEnumerable<T> list) where T : IDisposable
        {
            // A null list is ignored; otherwise each element is disposed in enumeration order.
            if (list != null)
            {
                list.ForEach(x => x.Dispose());
            }
        }
        #endregion
    }
}
