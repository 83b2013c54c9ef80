/*
 * User record keyed by a string UserId. The department is a plain id, while state and role are
 * held as objects.
 */
namespace Office.Model
{
    public class UserInfo
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int DepartId { get; set; }
        public int Gender { get; set; }
        public UserState UserState { get; set; }
        public RoleInfo Role { get; set; }
    }
}
