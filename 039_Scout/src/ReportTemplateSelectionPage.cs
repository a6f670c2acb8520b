/*
 * Holds the report-template wizard's state: the candidate template view models in Items, alongside
 * the selected ids and scope filter delegate handled by the UnitScopeState base.
 */
using System.Collections.Generic;

using Scout.Plugins.Core.Client.Manager.Reports;

using Scout.Plugins.Core.Scopes;

using UnitScopes;



internal class ReportTemplateSelectionPage : UnitScopeState
{

    #region Properties



    public List<ReportTemplateViewModel> Items { get; set; }



    #endregion



    #region Construction and Destruction - Public


    public ReportTemplateSelectionPage(
    
        System.Func<ScopeDto[]> filterScopesEvaluatedFunc)
        
        : base(filterScopesEvaluatedFunc)


    {            



    }

    #endregion

}
