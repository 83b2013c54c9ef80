/*
 * Data record for a message type: id, name and description.
 */
namespace Office.Model
{
    public class MessageType
    {
        public int MessageTypeId { get; set; }
        public string MessageTypeName { get; set; }
        public string MessageDesc { get; set; }
    }
}
