/*
 * Base for main-window tabs: a fixed display name, a RefreshContent hook run when a tab opens, and
 * an empty validation message for every property.
 */
using IxdaVik.BaseClasses;

namespace Plot_and_Store.ViewModel.MainViewTab.Abstract
{
	public abstract class MainViewTabViewModel : ValidateUserInputBase
	{
		public MainViewTabViewModel(string name)
		{
			Name = name;
		}

		public string Name { get; }

		public virtual void OnTabOpened()
		{
			RefreshContent();
		}

		public virtual void RefreshContent()
		{ }

		protected override string ValidateProperty(string propertyName)
		{
            return "";
		}
	}
}
