/*
 * Sends a message by building a mailto link from the escaped subject and body and opening it with
 * the system's registered mail handler. Init and Uninit need no setup and report success.
 */
using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Email;
using Scout.Infrastructure.Repositories;
using System.Diagnostics;

namespace Scout.Plugins.Core.Client.Email
{
    public class EmailManager : IEmailRepository, IRepository
    {
        const int MaxUrlLength = 2000;

        #region IEmailRepository

        public bool SendMessage(EmailMessage settings)
        {
            try
            {
                System.Text.StringBuilder link = new System.Text.StringBuilder();
                link.Append("mailto:bugs@vendor.example");

                // A null subject becomes empty. Escaping stops spaces and ampersands from breaking
                // the query, e.g. "A & B" becomes "A%20%26%20B".
                link.Append("?subject="
                    + Uri.EscapeDataString(settings.Subject ?? string.Empty));

                // Text has no fallback, so a null body makes EscapeDataString throw and the catch
                // returns false.
                link.Append("&body="
                    + Uri.EscapeDataString(settings.Text)
                );

                Process.Start(link.ToString());
            }
            catch (Exception ex)
            {
                ExceptionPolicy.Instance.HandleException(ex);
                return false;
            }
            return true;
        }

        #endregion IEmailRepository

        #region IRepository

        public bool Init()
        {
            return true;
        }
        public bool Uninit()
        {
            return true;
        }

        #endregion IRepository

    }
}
