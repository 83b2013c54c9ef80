/*
 * Department data record: the principal user and branch are held as objects, and phone and fax
 * numbers as long integers.
 */
namespace Office.Model
{
    public class DepartInfo
    {
        public int DepartId { get; set; }
        public string DepartName { get; set; }
        public UserInfo PrincipalUser { get; set; }
        public long ConnectTelNo { get; set; }
        public long ConnectMobileTelNo { get; set; }
        public long Faxes { get; set; }
        public BranchInfo Branch { get; set; }
    }
}
