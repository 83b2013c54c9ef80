/*
 * Pairs a role with one SysFun node, both held as objects.
 */
namespace Office.Model
{
    public class RoleRight
    {
        public int RoleRightId { get; set; }
        public RoleInfo Role { get; set; }
        public SysFun Node { get; set; }
    }
}
