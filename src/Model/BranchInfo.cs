/*
 * Data record for a branch: id, name and short name.
 */
namespace Office.Model
{
    public class BranchInfo
    {
        public int BranchId { get; set; }
        public string BranchName { get; set; }
        public string BranchShortName { get; set; }
    }
}
