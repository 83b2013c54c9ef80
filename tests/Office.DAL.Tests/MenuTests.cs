/*
 * Checks SysFunService menu nodes, and RoleRightService links between roles and nodes, against the
 * shared database. Nodes are built with TestData.AddNode, where a parent id of 0 gives a node that
 * appears among the top-level parents. Children are then read back by parent. Role rights are
 * created both from model objects and from string ids, then modified, listed by role, filtered by
 * parent node, and removed by id, by object or by role and node pair.
 */
using System.Linq;
using Office.Model;
using Xunit;

namespace Office.DAL.Tests
{
    [Collection("database")]
    public class MenuTests
    {
        [Fact]
        public void MenuNodesAreManagedAndBrowsedByParent()
        {
            SysFun office = TestData.AddNode("Office", 0);
            SysFun letters = TestData.AddNode("Letters", office.NodeId);
            SysFun notes = TestData.AddNode("Notes", office.NodeId);

            notes.DisplayOrder = 2;
            SysFunService.ModifySysFun(notes);
            Assert.Equal(2, SysFunService.GetSysFunByNodeId(notes.NodeId).DisplayOrder);
            // The parent-node list holds only top-level nodes: the node added under parent 0
            // appears and its child does not.
            Assert.Contains(SysFunService.GetAllParentNodInfo(), n => n.NodeId == office.NodeId);
            Assert.DoesNotContain(SysFunService.GetAllParentNodInfo(), n => n.NodeId == letters.NodeId);
            // The two lookups by parent must agree and return both children in the same order.
            Assert.Equal(new[] { letters.NodeId, notes.NodeId }, SysFunService.GetSysFunByParentNodeId(office.NodeId).Select(n => n.NodeId));
            Assert.Equal(new[] { letters.NodeId, notes.NodeId }, SysFunService.GetSysFunsByParentId(office.NodeId).Select(n => n.NodeId));
            // The assertion expects the node URL to be a page path formed from the display name.
            Assert.Contains(SysFunService.GetAllSysFuns(), n => n.NodeId == letters.NodeId && n.NodeURL == "/Letters.aspx");

            SysFunService.DeleteSysFun(letters);
            Assert.Null(SysFunService.GetSysFunByNodeId(letters.NodeId));
            // Deleting one child removes only that node; its sibling stays under the parent.
            Assert.Single(SysFunService.GetSysFunsByParentId(office.NodeId));
        }

        [Fact]
        public void RoleRightsAreAddedModifiedListedAndDeleted()
        {
            RoleInfo role = RoleInfoService.AddRoleInfo(new RoleInfo { RoleName = "Editor", RoleDesc = "Writes" });
            SysFun files = TestData.AddNode("Files", 0);
            SysFun mail = TestData.AddNode("Mail", 0);

            // AddRoleRight answers with role and node filled in, so their names can be read
            // without a second lookup.
            RoleRight right = RoleRightService.AddRoleRight(new RoleRight { Role = role, Node = files });
            Assert.Equal("Editor", right.Role.RoleName);
            Assert.Equal("Files", right.Node.DisplayName);
            // InsertRoleRight takes role and node ids as strings and reports success as a boolean.
            Assert.True(RoleRightService.InsertRoleRight(role.RoleId.ToString(), mail.NodeId.ToString()));
            // A role's rights come back in insertion order.
            Assert.Equal(new[] { files.NodeId, mail.NodeId }, RoleRightService.GetRoleRightByRoleId(role.RoleId).Select(r => r.Node.NodeId));
            Assert.Contains(RoleRightService.GetAllRoleRight(), r => r.RoleRightId == right.RoleRightId && r.Role.RoleId == role.RoleId);

            right.Node = mail;
            Assert.True(RoleRightService.ModifyRoleRight(right));
            // Read back by id, the modified right now carries the new node's display name.
            Assert.Equal("Mail", RoleRightService.GetRoleRightByRoleRightID(right.RoleRightId).Node.DisplayName);

            // Both rows now join the role to Mail, and deleting by role and node takes both.
            Assert.True(RoleRightService.DeleteRoleRight(role.RoleId.ToString(), mail.NodeId.ToString()));
            Assert.Empty(RoleRightService.GetRoleRightByRoleId(role.RoleId));
            RoleRight first = RoleRightService.AddRoleRight(new RoleRight { Role = role, Node = files });
            RoleRight second = RoleRightService.AddRoleRight(new RoleRight { Role = role, Node = mail });
            // Each delete path reports true when a row went: by role and node above, by object
            // here, and by id next.
            Assert.True(RoleRightService.DeleteRoleRight(first));
            Assert.True(RoleRightService.DeleteRoleRightByRoleRightID(second.RoleRightId));
            Assert.Null(RoleRightService.GetRoleRightByRoleRightID(first.RoleRightId));
            Assert.Empty(RoleRightService.GetRoleRightByRoleId(role.RoleId));
        }

        [Fact]
        public void ModifyingAMissingRoleRightAnswersFalse()
        {
            // No row has id int.MaxValue here, so the update matches nothing and must report false
            // instead of throwing.
            var missing = new RoleRight { RoleRightId = int.MaxValue, Role = new RoleInfo { RoleId = 1 }, Node = new SysFun { NodeId = 1 } };
            Assert.False(RoleRightService.ModifyRoleRight(missing));
        }

        [Fact]
        public void RoleMenuUnderAParentHoldsOnlyThatRolesNodes()
        {
            RoleInfo role = RoleInfoService.AddRoleInfo(new RoleInfo { RoleName = "Secretary", RoleDesc = "Letters" });
            RoleInfo other = RoleInfoService.AddRoleInfo(new RoleInfo { RoleName = "Porter", RoleDesc = "Doors" });
            SysFun office = TestData.AddNode("Office", 0);
            SysFun letters = TestData.AddNode("Letters", office.NodeId);
            SysFun notes = TestData.AddNode("Notes", office.NodeId);
            SysFun doors = TestData.AddNode("Doors", office.NodeId);
            SysFun elsewhere = TestData.AddNode("Elsewhere", 0);
            // This role is granted two children of the office node plus one top-level node, while
            // the other role gets the remaining child, so the query below has to filter on both
            // role and parent.
            foreach (SysFun node in new[] { letters, notes, elsewhere })
            {
                RoleRightService.InsertRoleRight(role.RoleId.ToString(), node.NodeId.ToString());
            }
            RoleRightService.InsertRoleRight(other.RoleId.ToString(), doors.NodeId.ToString());

            var menu = RoleRightService.GetRoleRightByRoleIdAndParentNodeId(role.RoleId, office.NodeId);
            // Only the two children granted to this role come back, in insertion order; the
            // top-level node and the other role's child are left out.
            Assert.Equal(new[] { "Letters", "Notes" }, menu.Select(r => r.Node.DisplayName));
        }
    }
}
