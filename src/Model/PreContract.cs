/*
 * Ties a schedule, held as an object, to a user id.
 */
namespace Office.Model
{
    public class PreContract
    {
        public int PreContractId { get; set; }
        public Schedule Schedule { get; set; }
        public string UserId { get; set; }
    }
}
