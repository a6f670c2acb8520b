/*
 * Reports whether a password operation succeeded and, if not, which error occurred.
 */
namespace Scout.Infrastructure.Authorization
{
    public class ChangePasswordResponse
    {
        public ChangePasswordError Error { get; set; }
        public bool Result { get; set; }
    }
}
