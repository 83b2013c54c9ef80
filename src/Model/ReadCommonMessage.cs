/*
 * Pairs a message with a user, both held as whole objects.
 */
namespace Office.Model
{
    public class ReadCommonMessage
    {
        public int ReadId { get; set; }
        public Message Message { get; set; }
        public UserInfo User { get; set; }
    }
}
