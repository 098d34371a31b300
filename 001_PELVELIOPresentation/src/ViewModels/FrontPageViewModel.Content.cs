namespace PELVELIO.Presentation.ViewModels
{
	/// <summary>
	/// Defines a destination to show on the front page.
	/// </summary>
	public partial class TaskMenuItem : Caliburn.Core.PropertyChangedBase
	{
		public string MediaTitle { get; set; }
		public string MediaAddress { get; set; }
		public bool Highlight { get; set; }
	}

	/// <summary>
	/// Defines a section to a possible destination (front page) that shows on the
	/// front page.
	/// </summary>
	public partial class TaskMenuSection
	{
	}

	partial class FrontPageViewModel
	{
		public string Introduction { get; private set; }
	}
}
