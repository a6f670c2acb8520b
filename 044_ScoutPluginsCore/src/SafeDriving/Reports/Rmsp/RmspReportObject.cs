/*
 * A plain data holder for one report object, marked as a driver or not by IsDriver, carrying its
 * name, state number, numeric id, type, description and owner, with no logic of its own.
 */
namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsp
{
    public class RmspReportObject
    {
        public bool IsDriver {
            get;
            set;
        }
        public string ObjectName {
            get;
            set;
        }
        public string ObjectStateNumber {
            get;
            set;
        }
        public int ObjectId {
            get;
            set;
        }
        public string UnitType {
            get;
            set;
        }
        public string Description {
            get;
            set;
        }
        public string Owner {
            get;
            set;
        }
    }
}
