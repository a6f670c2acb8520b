/*
 * Reports whether an assign or unassign operation succeeded, plus accompanying error text; built
 * only through its two-argument constructor.
 */
namespace Scout.Plugins.Core.AssignmentApi
{
	public class AssignmentOperationResponse
	{
        #region Properties

        public bool Result { get; set; }

        public string ErrorText { get; set; }

        #endregion Properties

        #region Constructors

        public AssignmentOperationResponse(bool result, string errorText)
		{
            this.Result = result;
            this.ErrorText = errorText;
        }

        #endregion Constructors
    }
}
