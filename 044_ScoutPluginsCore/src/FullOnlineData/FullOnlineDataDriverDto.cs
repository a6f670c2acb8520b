/*
 * Immutable holder for one driver's first, last and patronymic names, a token and a correctness
 * flag, all set once by the constructor and carried as the Driver of a FullOnlineDataDto.
 */
using JetBrains.Annotations;

namespace Scout.Plugins.Core.FullOnlineData
{
    public class FullOnlineDataDriverDto
    {
        public readonly bool IsDriverCorrect;   

        public readonly string FirstName;      
        public readonly string LastName;
        public readonly string PatronymicName;
        public readonly string Token;

        public FullOnlineDataDriverDto(bool isDriverCorrect, string firstName, string lastName, string patronymicName, string token)
        {
            IsDriverCorrect = isDriverCorrect;
            FirstName = firstName;
            LastName = lastName;
            PatronymicName = patronymicName;
            Token = token;
        }
    }
}
