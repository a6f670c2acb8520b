/*
 * Writes emails and attachments in the layout EmailReader expects: a version byte, then a nullable
 * class body. Messages are written as version 2, ending with the HTML flag. Each attachment inside
 * a message uses the version 1 layout without its own version byte.
 */
using Scout.Platform.Library.Collections;
using Scout.Infrastructure.Serialization;

namespace Scout.Infrastructure.Email.Serialization
{
    public class EmailWriter : ICustomWriter<EmailMessage>, ICustomWriter<EmailAttachment>
    {
        /// <summary>
        /// Must match a version case in EmailReader, which reads 1 and 2.
        /// </summary>
        private const byte EmailVersion = 2;
        private const byte EmailAttachmentVersion = 1;

        public void Write(SerializationStream stream, EmailMessage data)
        {
            stream.Write(EmailVersion);
            stream.WriteNullableClass(data, WriteEmail);
        }

        private void WriteEmail(SerializationStream stream, EmailMessage data)
        {
            stream.Write(data.Subject);
            stream.Write(data.Text);

            // Null lists are replaced with empty ones before writing.
            stream.WriteNullableCollection(data.Addressees ?? new ReadOnlyList<string>(), stream.Write);
            stream.WriteNullableCollection(data.BlindAddressees ?? new ReadOnlyList<string>(), stream.Write);
            stream.WriteNullableCollection(data.Attachments ?? new ReadOnlyList<EmailAttachment>(), WriteAttachment);

            stream.Write(data.IsBodyHtml);
        }
        
        public void Write(SerializationStream stream, EmailAttachment data)
        {
            stream.Write(EmailAttachmentVersion);
            stream.WriteNullableClass(data, WriteAttachment);
        }

        private void WriteAttachment(SerializationStream stream, EmailAttachment data)
        {
            stream.Write(data.FileName);
            stream.Write(data.MediaType);

            stream.Write(data.Content);
        }
    }
}
