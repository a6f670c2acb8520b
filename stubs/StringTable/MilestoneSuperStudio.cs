// Stands in for the hidden-string lookup that 030 (Scout.Explorer.Modules.Reports, the report
// wizard's culture list) calls as MilestoneSuperStudio.LandingPage.Outcomes.OutcomeN.GetNueYesik(string)
// and MilestoneSuperStudio.LandingPage.Iterations.Iteration1.GetNueYesik(string). It decodes nothing:
// every key gives string.Empty.
public static class MilestoneSuperStudio
{
    public static class LandingPage
    {
        public static class Outcomes
        {
            public static class Outcome4
            {
                public static string GetNueYesik(string key)
                {
                    return string.Empty;
                }
            }

            public static class Outcome5
            {
                public static string GetNueYesik(string key)
                {
                    return string.Empty;
                }
            }

            public static class Outcome6
            {
                public static string GetNueYesik(string key)
                {
                    return string.Empty;
                }
            }

            public static class Outcome7
            {
                public static string GetNueYesik(string key)
                {
                    return string.Empty;
                }
            }

            public static class Outcome8
            {
                public static string GetNueYesik(string key)
                {
                    return string.Empty;
                }
            }
        }

        public static class Iterations
        {
            public static class Iteration1
            {
                public static string GetNueYesik(string key)
                {
                    return string.Empty;
                }
            }
        }
    }
}
