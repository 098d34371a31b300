using System;
using Caliburn.PresentationFramework.ApplicationModel;
using Castle.ActiveRecord;
using PELVELIO.Domain.Models;
using System.Collections.ObjectModel;
using PELVELIO.Presentation.Utility;
using StructureMap;
using Uri=PELVELIO.Presentation.Utility.Uri;


namespace PELVELIO.Presentation.ViewModels
{
	/// <summary>
	/// Defines a destination to show on the front page.
	/// </summary>
	internal class TaskMenuItem : Caliburn.Core.PropertyChangedBase
	{
		public string Caption { get; set; }
		public string MediaTitle { get; set; }
		public string MediaAddress { get; set; }
		public bool Highlight { get; set; }

		public Action Action { get; set; }
	}

	/// <summary>
	/// Defines a section to a possible destination (front page) that shows on the
	/// front page.
	/// </summary>
	internal class TaskMenuSection
	{
		public TaskMenuSection()
		{
			MenuItems = new ObservableCollection<TaskMenuItem>();
		}

		public string Title { get; set; }
		public string Description { get; set; }
		public ObservableCollection<TaskMenuItem> MenuItems { get; set; }
	}

	[Caliburn.PresentationFramework.ApplicationModel.View(typeof(Views.FrontPageView))]
	class FrontPageViewModel : ModelPresenter
	{
		public ObservableCollection<TaskMenuSection> TaskMenuSections { get; private set; }

		public string Introduction { get; private set; }

        public virtual string TaskMenuTitle { get; set; }

		protected FrontPageViewModel()
		{
			TaskMenuSections = new ObservableCollection<TaskMenuSection>();

			if (IsInitialized)
			{
				OnInitialize();
			}
		}

		protected override void OnInitialize()
		{
			OnInitializeTaskMenu();
		}

		protected virtual void OnInitializeTaskMenu()
		{
		}
	}
}
