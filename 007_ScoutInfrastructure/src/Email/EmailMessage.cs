/*
 * Immutable email holding a subject, body text, an HTML flag, and read-only lists of addressees,
 * blind addressees and attachments. In the main constructor, the blind list and the attachments
 * default to null.
 */
using System.Collections.Generic;

namespace Scout.Infrastructure.Email
{
    public class EmailMessage
    {
        public string Subject { get; private set; }

        public string Text { get; private set; }
        
        public IReadOnlyList<string> Addressees { get; private set; }
        
        public IReadOnlyList<string> BlindAddressees { get; private set; }

        public IReadOnlyList<EmailAttachment> Attachments { get; private set; }

        public bool IsBodyHtml { get; private set; }


        /// <summary>
        /// The lists are kept by reference without copying, and null lists stay null here.
        /// </summary>
        public EmailMessage(string subject, string text, bool isBodyHtml, IReadOnlyList<string> addressees, 
                            IReadOnlyList<string> blindAddressees = null, IReadOnlyList<EmailAttachment> attachments = null)
        {
            Subject = subject;
            Text = text;
            Addressees = addressees;
            BlindAddressees = blindAddressees;
            Attachments = attachments;
            IsBodyHtml = isBodyHtml;
        }

        /// <summary>
        /// A message that names no addressees; EmailWriter writes them as an empty collection.
        /// </summary>
        public EmailMessage(string subject, string text, bool isBodyHtml)
            : this(subject, text, isBodyHtml, null)
        {
        }
    }
}
