/*
 * Holds the state of a unit and scope selection: the selected unit ids, a row count, an unloading
 * scope id, a start date and a scope array. The scopes are loaded once in the constructor, and
 * they can't be replaced later because SetScopes is private.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Scopes;

namespace RecalculationModels
{
	internal class UnitScopeModel
    {
		private HashSet<int> _selectedUnitIds;
		private ScopeDto[] _scopes;
		private int _rowCount;
		private int _unloadingScopeId;

		public List<UnitViewModel> Units { get; set; }
		public DateTime StartDate { get; set; }

		public HashSet<int> GetSelectedUnitIds()
		{
			return _selectedUnitIds;
		}

		/// <summary>
		/// Stores the caller's set itself, not a copy, so the caller's later changes show through
		/// GetSelectedUnitIds.
		/// </summary>
		public void SetSelectedUnitIds(HashSet<int> selectedUnitIds)
		{
			_selectedUnitIds = selectedUnitIds;
		}

		public ScopeDto[] GetScopes()
		{
			return _scopes;
		}

		private void SetScopes(ScopeDto[] scopes)
		{
			_scopes = scopes;
		}

		public int GetRowCount()
		{
			return _rowCount;
		}

		public void SetRowCount(int rowCount)
		{
			_rowCount = rowCount;
		}

		// The scope the wizard was started from (the unit tab's current scope).
		public void SetUnloadingScopeId(int unloadingScopeId)
		{
			_unloadingScopeId = unloadingScopeId;
		}

        public UnitScopeModel(Func<ScopeDto[]> holdingProvider)
        {
            StartDate = DateTime.Now.Date;
			// A null provider and a null result both become an empty array, so GetScopes never
			// returns null.
			var holding = holdingProvider?.Invoke() ?? new ScopeDto[] { };
			SetScopes(holding ?? new ScopeDto[] { });
        }
	}
}
