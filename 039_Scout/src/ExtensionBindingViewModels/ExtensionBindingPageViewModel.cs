/*
 * Builds the binding page of the extension-license wizard from two tabs, one for units and one for
 * employees, each created over the shared ExtensionWizardContext. Only tabs whose licensing is
 * possible are put into Items, and OnInit then rebuilds both tabs' trees. The counts overridden
 * for the base class compare the context's AddedUnits with InitiallyAddedUnits. ApplyPageChanges
 * commits both tabs and then runs the base step.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using Scout.CoreLicenses.Client;
using Scout.CoreLicenses.Infrastructure.ExtensionsLicense;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Net;

using Scout.Plugins.Core.Client.Manager;
using Scout.Plugins.Core.Client.Manager.Licensing.ExtensionLicense.BindingWizard;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.Licensing;
using Scout.Licensing.Infrastructure;

using ExtensionBindingWizard;
using ExtensionBindingWizard2;


namespace ExtensionBindingViewModels
{
	internal class ExtensionBindingPageViewModel : BindingPageViewModelBase
	{
		private readonly ExtensionWizardContext context;
		private UnitsTabViewModel units;
		private EmployeeBindingViewModel employees;
		private ObservableCollection<ViewModelBase> items;

		public ExtensionBindingPageViewModel(ExtensionWizardContext context)
		{
			this.context = context;

			Units = new UnitsTabViewModel(context);
			Employees = new EmployeeBindingViewModel(context);
			// Items can end up empty when neither units nor employees can be licensed, yet both
			// tabs are still kept in Units and Employees.
			var items = new ObservableCollection<ViewModelBase>();
			if (Units.CanUnitsBeLicensed)
				items.Add(Units);
			if (Employees.CanEmployeesBeLicensed)
				items.Add(Employees);
			Items = items;
		}

		public UnitsTabViewModel Units
		{
			get
			{
				return units;
			}
			private set
			{
				units = value;
			}
		}

		public EmployeeBindingViewModel Employees
		{
			get
			{
				return employees;
			}
			private set
			{
				employees = value;
			}
		}

		public ObservableCollection<ViewModelBase> Items
		{
			get
			{
				return items;
			}
			private set
			{
				items = value;
			}
		}

		public sealed override void OnInit()
		{
			// Both trees are rebuilt, even for a tab that was left out of Items.
			Units.RebuildTreeItems();
			Employees.RebuildTrees();
		}

		protected override int NumberOfAddedAmongAffectedObjects
		{
			get
			{
				// Except is a set difference, so duplicates count once: with AddedUnits {1,2,3}
				// and InitiallyAddedUnits {2,4} this gives 2 (units 1 and 3), and the removed
				// count below gives 1 (unit 4).
				return context.AddedUnits
					.Except(context.InitiallyAddedUnits)
					.Count();
			}
		}

		protected override int NumberOfRemovedAmongAffectedObjects
		{
			get
			{
				return context.InitiallyAddedUnits
					.Except(context.AddedUnits)
					.Count();
			}
		}

		protected override int NumberOfAllObjects
		{
			get
			{
				// Only selected unit nodes are counted; employees add nothing to this total.
				return Units.SelectedNodeCount;
			}
		}

		public override bool ApplyPageChanges()
		{
			// The non-short-circuit & runs all three commits even when an earlier one returns
			// false, and the page succeeds only if all three return true.
			return Units.CommitAddedUnits() & Employees.CommitAddedEmployees() & base.ApplyPageChanges();
		}
	}
}
