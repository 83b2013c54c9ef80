/*
 * Links a message id to one recipient user id, with IfRead.
 */
namespace Office.Model
{
    public class MessageToUser
    {
        public int Id { get; set; }
        public int MessageId { get; set; }
        public string ToUserId { get; set; }
        public int IfRead { get; set; }
    }
}
