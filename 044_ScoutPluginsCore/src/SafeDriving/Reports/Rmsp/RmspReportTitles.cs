/*
 * Holds the text captions of the report: its title, the period and user lines, a footer and the
 * column headers. The class has no logic; each property is a plain string that stays null until
 * set. Names follow a Section_Item pattern, and each header ending in SuperHeader opens a group of
 * related headers declared after it.
 */
namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsp
{
    public class RmspReportTitles
    {
        public string Footer_Support { get; set; }

        /// <summary>
        /// The period has a general caption plus separate From and To captions for its two bounds.
        /// </summary>
        public string Report_Title { get; set; }
        public string MainReportData_Period { get; set; }
        public string MainReportData_User { get; set; }
        public string MainReportData_Period_From { get; set; }
        public string MainReportData_Period_To { get; set; }

        /// <summary>
        /// Unit information group: captions for state number, type, owner, description and place.
        /// </summary>
        public string Header_StateNumberHeader { get; set; }
        public string Header_UnitInfoSuperHeader { get; set; }
        public string Header_UnitTypeHeader { get; set; }
        public string Header_UnitOwnerHeader { get; set; }
        public string Header_UnitDescriptionHeader { get; set; }
        public string Header_DefiancePlaceHeader { get; set; }

        /// <summary>
        /// Movement group: distance and maximum speed captions.
        /// </summary>
        public string Header_MovingParametersSuperHeader { get; set; }
        public string Header_DistanceHeader { get; set; }
        public string Header_MaxSpeedHeader { get; set; }

        /// <summary>
        /// Violation statistics group: allowed and critical speed overdrafts each get a main
        /// caption plus total time, percentage and times captions, followed by captions for seat
        /// belt, beams, brakings, accelerations and engine revolutions.
        /// </summary>
        public string Header_DefiancesStatisticsSuperHeader { get; set; }
        public string Header_AllowedSpeedOverdraftHeader { get; set; }
        public string Header_AllowedSpeedOverdraftTotalTimeHeader { get; set; }
        public string Header_AllowedSpeedOverdraftPercentsHeader { get; set; }
        public string Header_AllowedSpeedOverdraftTimesHeader { get; set; }
        public string Header_CriticalSpeedOverdraftHeader { get; set; }
        public string Header_CriticalSpeedOverdraftTotalTimeHeader { get; set; }
        public string Header_CriticalSpeedOverdraftPercentsHeader { get; set; }
        public string Header_CriticalSpeedOverdraftTimesHeader { get; set; }
        public string Header_SeatBeltHeader { get; set; }
        public string Header_BeamsHeader { get; set; }
        public string Header_BrackingsHeader { get; set; }
        public string Header_AccelerationsHeader { get; set; }
        public string Header_EngineRevolutionsHeader { get; set; }

        /// <summary>
        /// Quality group: one caption per criterion, then the caption for the overall evaluation.
        /// </summary>
        public string Header_DrivingQualitySuperHeader { get; set; }
        public string Header_SpeedRegimeQualityHeader { get; set; }
        public string Header_SeatBeltQualityHeader { get; set; }
        public string Header_BeamsQualityHeader { get; set; }
        public string Header_BrakingsQualityHeader { get; set; }
        public string Header_AccelerationsQualityHeader { get; set; }
        public string Header_EngineRevolutionsQualityHeader { get; set; }
        public string Header_DrivingQualityEvaluationHeader { get; set; }

        /// <summary>
        /// Turn captions are kept apart for left and right, each with a count caption and a quality
        /// caption.
        /// </summary>
        public string Header_RotationsLeftHeader { get; set; }
        public string Header_RotationsRightHeader { get; set; }
        public string Header_RotationsLeftQualityHeader { get; set; }
        public string Header_RotationsRightQualityHeader { get; set; }

        /// <summary>
        /// Remaining captions cover the drivers, units, comment, state number and movement duration
        /// columns.
        /// </summary>
        public string Header_ColumnDriversHeader { get; set; }
        public string Header_ColumnUnitsHeader { get; set; }
        public string Header_ColumnCommentHeader { get; set; }
        public string Header_ColumnSatateNumberHeader { get; set; }
        public string Header_MovementDurationHeader { get; set; }
    }
}
