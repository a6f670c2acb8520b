/*
 * Holds one driver's record: group, main and alternative token ids, current unit assignment,
 * personal and contact details, licence data and photo. Clone produces a copy whose token list can
 * be edited without touching the original.
 */
using System;

namespace Scout.Plugins.Core.Drivers
{
    public class DriverDto
    {
        public int Id { get; set; }
        public int GroupId { get; set; }
        
        public int? TokenId { get; set; }
        /// <summary>
        /// These two are public fields, unlike the properties around them; Clone still copies both.
        /// </summary>
        public int? AssignedUnitId;
        public DateTime? AssignedDate;
        
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string PatronimicName { get; set; }
        public DateTime? DateOfBirth{ get; set; }
        public string MainPhoneNumber { get; set; }
        public string AdditionalPhoneNumber { get; set; }
        public string PassportData { get; set; }
        public string Address { get; set; }
        public string Position { get; set; }
        public string TeamName { get; set; }
        public string DrivingLicenseNumber { get; set; }
        public byte Class { get; set; }
        public byte Category { get; set; }
        public byte[] Photo { get; set; }
        public int[] AlternativeTokens { get; set; }
        public string Email { get; set; }
        public string EmployeeNumber { get; set; }

        /// <summary>
        /// Copies every member one by one. AlternativeTokens gets a new array, so edits to the
        /// clone's list do not reach the source. Photo shares the same byte array, so changing its
        /// bytes affects both objects. The strings are immutable, so sharing them is harmless.
        /// </summary>
        public DriverDto Clone()
        {
            // A null AlternativeTokens stays null in the clone instead of becoming an empty array.
            int[] altTokens = null;
            if (AlternativeTokens != null)
            {
                altTokens = new int[AlternativeTokens.Length];
                Array.Copy(AlternativeTokens, altTokens, AlternativeTokens.Length);
            }
            return new DriverDto()
            {
                AdditionalPhoneNumber = AdditionalPhoneNumber,
                AssignedDate = AssignedDate,
                AssignedUnitId = AssignedUnitId,
                Address = Address,
                Category = Category,
                Class = Class,
                DateOfBirth = DateOfBirth,
                DrivingLicenseNumber = DrivingLicenseNumber,
                FirstName = FirstName,
                GroupId = GroupId,
                Id = Id,
                LastName = LastName,
                MainPhoneNumber = MainPhoneNumber,
                PassportData = PassportData,
                PatronimicName = PatronimicName,
                Photo = Photo,
                Position = Position,
                EmployeeNumber = EmployeeNumber,
                TeamName = TeamName,
				TokenId = TokenId,
                AlternativeTokens = altTokens,
                Email = Email
            };
        }
    }
}
