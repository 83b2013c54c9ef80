using Office.Model;
using Xunit;

namespace Office.DAL.Tests
{
    [Collection("database")]
    public class BranchInfoServiceTests
    {
        [Fact]
        public void AddedBranchIsReadBack()
        {
            BranchInfo added = BranchInfoService.AddBranchInfo(new BranchInfo { BranchName = "North office", BranchShortName = "NO" });

            BranchInfo read = BranchInfoService.GetBranchInfoByBranchId(added.BranchId);
            Assert.Equal("North office", read.BranchName);
            Assert.Equal("NO", read.BranchShortName);
        }
    }
}
