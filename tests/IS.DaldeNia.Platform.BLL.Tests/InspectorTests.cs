/*
 * Exercises password validation, inspector lookups and role expansion in the inspector BLL layer
 * against the seeded admin and district inspectors. ValidateNewPassword is checked both in its
 * form that returns a result and in its form that throws. PasswordHelper's complexity and
 * difference rules are checked directly, with no database. The role test builds a small parent
 * chain and a delegation to show which role ids each inspector ends up with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IS.DaldeNia.Platform.BLL.InspectorBLL;
using IS.DaldeNia.Platform.Common;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.DAL.Common;
using Xunit;

namespace IS.DaldeNia.Platform.BLL.Tests
{
    public class InspectorTests : PlatformTest
    {
        /// <summary>
        /// Region options are read through a PlatformRegionOptionDAO on the same unit of work, so
        /// options added with Put before the using block are visible to the BLL.
        /// </summary>
        private static InspectorBLL.InspectorBLL CreateInspectorBLL(UnitOfWorkBase uow)
        {
            return new InspectorBLL.InspectorBLL(new List<UserRights>(), uow, new PlatformRegionOptionDAO(uow));
        }

        [Fact]
        public void ValidateNewPassword_AppliesComplexityHistoryAndDifference()
        {
            // Options 263 and 264 are set to "1". The admin gets one history entry, DES-encrypted
            // the same way as the fixture password, so the history check can match it.
            Put(new RegionOption { OptionType_Id = 263, ValueData = "1" }, new RegionOption { OptionType_Id = 264, ValueData = "1" },
                new PasswordHistory { Login = "admin", Password = Encoder.DESEncrypt("Used#Pass7"), ChangeDate = new DateTime(2026, 1, 1) });
            using (var uow = new UnitOfWorkPlatform())
            {
                var bll = CreateInspectorBLL(uow);
                var inspector = new InspectorDAO(uow).GetById(1);
                // "New$Pass99" passes: it meets the complexity rules, is not in the history and
                // differs enough from the fixture password "Old#Pass1".
                Assert.True(bll.ValidateNewPassword(inspector, "New$Pass99").IsValidate);
                var used = bll.ValidateNewPassword(inspector, "Used#Pass7");
                Assert.Equal("Новый пароль совпадает с одним из пяти предыдущих.", used.Message);
                // "Old#Pass2" differs from "Old#Pass1" only in its last character, which is fewer
                // than the 6 positions required.
                var close = bll.ValidateNewPassword(inspector, "Old#Pass2");
                Assert.Equal("Новый пароль должен отличаться от старого не менее чем в 6 позициях.", close.Message);

                // The LoginPassword overload reports failure by throwing an Exception instead of
                // returning a result. A valid password returns without throwing.
                bll.ValidateNewPassword(inspector, new LoginPassword { Login = "admin", Password = "New$Pass99" });
                var error = Assert.Throws<Exception>(() => bll.ValidateNewPassword(inspector, new LoginPassword { Login = "admin", Password = "simple" }));
                Assert.StartsWith("Пароль должен содержать не менее 8 символов, заглавную букву, цифру, специальный символ.", error.Message);
            }
        }

        [Fact]
        public void PasswordRules_NameWhatIsMissing()
        {
            string message;
            // The old password comes first and the new one second. With an empty old password,
            // each call below breaks exactly one rule, and the message names that rule: for
            // example, "Ab1$xyz" has only 7 characters.
            Assert.True(PasswordHelper.CheckComplicated("Old#Pass1", "New$Pass99", out message));
            Assert.False(PasswordHelper.CheckComplicated("", "Ab1$xyz", out message));
            Assert.Equal("Пароль должен содержать не менее 8 символов.", message);
            Assert.False(PasswordHelper.CheckComplicated("", "AB1$XYZW", out message));
            Assert.Equal("Пароль должен содержать строчную букву.", message);
            Assert.False(PasswordHelper.CheckComplicated("", "ab1$xyzw", out message));
            Assert.Equal("Пароль должен содержать заглавную букву.", message);
            Assert.False(PasswordHelper.CheckComplicated("", "Abc$xyzw", out message));
            Assert.Equal("Пароль должен содержать цифру.", message);
            Assert.False(PasswordHelper.CheckComplicated("", "Abc1xyzw", out message));
            Assert.Equal("Пароль должен содержать специальный символ.", message);
            Assert.False(PasswordHelper.CheckComplicated("Old#Pass1", "Old#Pass1", out message));
            Assert.Equal("Новый пароль совпадает со старым.", message);

            // With a limit of 6, "abcdef" against "uvwxyz" differs in all six positions and
            // passes. "abc" against "abcdefghi" also passes although its first three characters
            // match, so the six extra characters count toward the limit. "abcdefgh" against
            // "abcdeXYZ" differs in only 3 positions and fails.
            Assert.True(PasswordHelper.CheckDifference("abcdef", "uvwxyz", out message, 6));
            Assert.True(PasswordHelper.CheckDifference("abc", "abcdefghi", out message, 6));
            Assert.False(PasswordHelper.CheckDifference("abcdefgh", "abcdeXYZ", out message, 6));
        }

        [Fact]
        public void GetInspectorDictionary_ByInspectorateAndWithoutRegion()
        {
            // Adds a second inspector to the district inspectorate, next to the fixture's Петров.
            Put(new Inspector { Surname = "Сидоров", Firstname = "Иван", Middlename = "Петрович", Inspectorate_Id = DistrictId });
            using (var uow = new UnitOfWorkPlatform())
            {
                var bll = CreateInspectorBLL(uow);
                // Called with the region id, it returns only that inspectorate's admin, and the
                // entry's Code equals the region inspectorate's code, 0.
                var region = bll.GetInspectorDictionary(RegionId).Single();
                Assert.Equal(new object[] { 1L, "Иванов", 0 }, new object[] { region.Id, region.Surname, region.Code });
                // Called without an argument, it leaves out the region's admin and returns both
                // district inspectors, Петров before Сидоров, each with Code 1.
                var withoutRegion = bll.GetInspectorDictionary();
                Assert.Equal(new[] { "Петров", "Сидоров" }, withoutRegion.Select(x => x.Surname));
                Assert.Equal(new[] { 1, 1 }, withoutRegion.Select(x => x.Code));
                Assert.Equal("Петрович", withoutRegion[1].Middlename);
            }
        }

        [Fact]
        public void GetALLRolesArrayByInspectorId_AddsDelegatedAndBondRoles()
        {
            // ParentRole links the roles into the chain 111 → 20 → 10. Inspector 1 holds 10
            // directly, and because it is the delegate on inspector 2's role 30, it also receives
            // 30.
            var child = new Role { Id = 111, Name = "Слоты других инспекций" };
            var parent = new Role { Id = 20, Name = "Старший" };
            var top = new Role { Id = 10, Name = "Начальник" };
            parent.ParentRole.Add(top);
            child.ParentRole.Add(parent);
            Put(top, parent, child, new Role { Id = 30, Name = "Делегированная" },
                new InspectorRole { Inspector_Id = 1, Role_Id = 10 },
                new InspectorRole { Inspector_Id = 2, Role_Id = 30, DelegatedInspector_Id = 1 },
                new InspectorRole { Inspector_Id = 2, Role_Id = 20 });
            using (var uow = new UnitOfWorkPlatform())
            {
                var bll = new InspectorRoleBLL(new List<UserRights>(), uow);
                // Expansion runs downward: a role is added when its parent is held. So 10 pulls in
                // 20 and then 111, while inspector 2, holding 20, gets 111 but not 10.
                Assert.Equal(new long[] { 10, 20, 30, 111 }, bll.GetALLRolesArrayByInspectorId(1).OrderBy(x => x));
                Assert.Equal(new long[] { 20, 30, 111 }, bll.GetALLRolesArrayByInspectorId(2).OrderBy(x => x));
                // The result is true for inspector 1, whose roles reach 111, and false for
                // inspector 3, who holds no roles.
                Assert.True(bll.AllowUpdateSlotOtherIns(1));
                Assert.False(new InspectorRoleBLL(new List<UserRights>(), uow).AllowUpdateSlotOtherIns(3));
            }
        }
    }
}
