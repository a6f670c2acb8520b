/*
 * Reads emails and attachments written by EmailWriter. Each top-level read starts with a version
 * byte, followed by a nullable class body. Messages accept versions 1 and 2 and attachments
 * version 1; any other version throws SerializationException. Attachments inside a message have no
 * version byte of their own and are read with the version 1 layout.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Infrastructure.Email.Serialization
{
    public class EmailReader : ICustomReader<EmailMessage>, ICustomReader<EmailAttachment>
    {
        public EmailMessage Read(DeserializationStream stream)
        {
            // The version byte comes before the null marker, so it is read even when the message
            // itself is null.
            int version = stream.ReadByte();

            switch (version)
            {
                case 1:
                    return stream.ReadNullableClass(ReadEmailMessageV1);
                case 2:
                    return stream.ReadNullableClass(ReadEmailMessageV2);
                default:
                    throw new SerializationException();
            }            
        }

        /// <summary>
        /// Version 1 carries no HTML flag, so messages read with it always come out as plain text.
        /// </summary>
        private EmailMessage ReadEmailMessageV1(DeserializationStream stream)
        {
            string subject = stream.ReadString();
            string text = stream.ReadString();

            var addressees = stream.ReadNullableCollection(stream.ReadString);
            var blindAddressees = stream.ReadNullableCollection(stream.ReadString);

            // Addressees, blind addressees and attachments follow as three nullable collections,
            // in that order.
            var attachments = stream.ReadNullableCollection(ReadAttachmentsV1);

            return new EmailMessage(subject, text, isBodyHtml: false, addressees: addressees, blindAddressees: blindAddressees, attachments: attachments);
        }

        private EmailMessage ReadEmailMessageV2(DeserializationStream stream)
        {
            string subject = stream.ReadString();
            string text = stream.ReadString();

            var addressees = stream.ReadNullableCollection(stream.ReadString);
            var blindAddressees = stream.ReadNullableCollection(stream.ReadString);

            var attachments = stream.ReadNullableCollection(ReadAttachmentsV1);

            // The HTML flag is the only field version 2 adds, placed after the attachments.
            bool isHtmlBody = stream.ReadBoolean();

            return new EmailMessage(subject, text, isBodyHtml: isHtmlBody, addressees: addressees, blindAddressees: blindAddressees, attachments: attachments);
        }

        EmailAttachment ICustomReader<EmailAttachment>.Read(DeserializationStream stream)
        {
            int version = stream.ReadByte();

            switch (version)
            {
                case 1:
                    return stream.ReadNullableClass(ReadAttachmentsV1);
                default:
                    throw new SerializationException();
            }
        }

        /// <summary>
        /// The field order of file name, media type and content matches
        /// EmailWriter.WriteAttachment.
        /// </summary>
        private EmailAttachment ReadAttachmentsV1(DeserializationStream stream)
        {
            string fileName = stream.ReadString();
            string mediaType = stream.ReadString();
            var content = stream.ReadByteArray();

            return new EmailAttachment(content, fileName, mediaType);
        }
    }
}
