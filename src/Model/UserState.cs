/*
 * Data record for a user state: an id and a name.
 */
namespace Office.Model
{
    public class UserState
    {
        public int UserStateId { get; set; }
        public string UserStateName { get; set; }
    }
}
