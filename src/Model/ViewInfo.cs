/*
 * Flat record of strings only: user id and name, the Sign fields, and branch and department names,
 * with no nested objects.
 */
namespace Office.Model
{
    public class ViewInfo
    {
        public string UserId { get; set; }
        public string SignTime { get; set; }
        public string SignDesc { get; set; }
        public string SignTag { get; set; }
        public string UserName { get; set; }
        public string BranchName { get; set; }
        public string DepartName { get; set; }
    }
}
