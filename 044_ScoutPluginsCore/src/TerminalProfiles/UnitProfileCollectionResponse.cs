/*
 * Carries the result of a unit-profile query: the per-unit profiles, a success flag and error
 * text, all fixed by the constructor without checks.
 */
namespace Scout.Plugins.Core.TerminalProfiles
{
    public class UnitProfileCollectionResponse
    {
        public UnitProfileCollectionResponse(UnitProfileDto[] profiles, bool isSuccessfull, string errorText)
        {
            Profiles = profiles;
            IsSuccessfull = isSuccessfull;
            ErrorText = errorText;
        }

        public UnitProfileDto[] Profiles { get; private set; }

        public bool IsSuccessfull { get; private set; }

        public string ErrorText { get; private set; }
    }
}
