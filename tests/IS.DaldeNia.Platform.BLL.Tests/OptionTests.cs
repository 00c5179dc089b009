/*
 * Tests payment action type checks, reading and writing region options, and loading and numbering
 * photocopies. Each test seeds rows with Put and works through one UnitOfWorkPlatform. Where
 * needed, it afterwards reads the committed rows with Rows to see what was actually saved.
 * Photocopy loads go through a helper that seeds image options, loads one file and then deletes
 * those options, so each call starts from its own set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using IS.DaldeNia.Platform.BLL.Param;
using IS.DaldeNia.Platform.BLL.Payment;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Enum;
using IS.DaldeNia.Platform.DAL.Common;
using Xunit;

namespace IS.DaldeNia.Platform.BLL.Tests
{
    public class OptionTests : PlatformTest
    {
        [Fact]
        public void PaidActionTypeBLL_ChecksGroupAndKbkAndReadsForAdministrativeViolation()
        {
            // One KBK "111" is in group 1. Three action types have ActionType_Id 7: one active on
            // 111, one inactive on 111, and one active on KBK "222", which is absent from the KBK
            // table.
            Put(new KBK { Code = "111", PaymentGroup_Id = 1 },
                new PaidActionType { Code = "1", KBK = "111", ActionType_Id = 7, IsActive = true },
                new PaidActionType { Code = "2", KBK = "111", ActionType_Id = 7, IsActive = false },
                new PaidActionType { Code = "3", KBK = "222", ActionType_Id = 7, IsActive = true });
            using (var uow = new UnitOfWorkPlatform())
            {
                var bll = new PaidActionTypeBLL(Rights("PaidActionType", "IN"), uow);
                // Every save below is refused, so the check that three rows remain after the unit
                // of work shows that nothing was inserted.
                Func<PaidActionType, string> save = x => bll.SaveWithPrepareItem(x, ExecuteType.Insert, new QueryParamDeserialize(""), null).Message;
                // Each case breaks one condition: no PaymentGroup_Id, an unknown KBK, or a KBK
                // whose group 1 differs from the given group 2.
                Assert.EndsWith("Отсутствует группа вида действия.", save(new PaidActionType { KBK = "111" }));
                Assert.EndsWith("КБК отсутствует в справочнике КБК.", save(new PaidActionType { KBK = "999", PaymentGroup_Id = 1 }));
                Assert.EndsWith("Группа КБК не совпадает с группой вида действия.", save(new PaidActionType { KBK = "111", PaymentGroup_Id = 2 }));

                // Only active types for action 7 and KBK "111" are returned. The
                // WithoutActiveCheck variant also returns the inactive "2". Both leave out "3"
                // because its KBK differs.
                Assert.Equal(new[] { "1" }, bll.GetForAdministrativeViolation(7, "111").Select(x => x.Code));
                Assert.Equal(new[] { "1", "2" }, bll.GetForAdministrativeViolationWithoutActiveCheck(7, "111").Select(x => x.Code));
            }
            Assert.Equal(3, Rows<PaidActionType>().Count);
        }

        [Fact]
        public void RegionOptionBLL_ReadsAndSetsOptions()
        {
            // Option 100 holds an integer, 101 a flag, and 102 and 103 dates written in two
            // different text formats.
            Put(new RegionOption { OptionType_Id = 100, ValueData = "30" }, new RegionOption { OptionType_Id = 101, ValueData = "1" },
                new RegionOption { OptionType_Id = 102, ValueData = "01.02.2026" }, new RegionOption { OptionType_Id = 103, ValueData = "2026-03-04" });
            using (var uow = new UnitOfWorkPlatform())
            {
                var bll = new RegionOptionBLL(Rights("Role", "IN"), uow);
                Assert.Equal(30, bll.GetOptionTypeInt(100));
                // A value that does not parse as an int gives null instead of throwing.
                Assert.Null(bll.GetOptionTypeInt(102));
                // Both day.month.year text and year-month-day text parse to a DateTime.
                Assert.Equal(new DateTime(2026, 2, 1), bll.GetOptionTypeDateTime(102));
                Assert.Equal(new DateTime(2026, 3, 4), bll.GetOptionTypeDateTime(103));
                // "1" reads as true and "30" as false. An absent option 999 gives a null string.
                Assert.True(bll.GetOptionBoolean(101));
                Assert.False(bll.GetOptionBoolean(100));
                Assert.Equal("30", bll.GetOptionString(100));
                Assert.Null(bll.GetOptionString(999));
                Assert.Equal("01.02.2026", bll.Get(102).ValueData);

                // SetOption updates the existing option 101 and adds 104. The row read after the
                // using block shows that the change to 101 was committed.
                bll.SetOption(101, "0");
                bll.SetOption(104, "new");
                Assert.True(new RoleBLL(Rights("Role", "IN"), uow).SaveWithPrepareItem(new Role { Name = "Оператор" }, ExecuteType.Insert, new QueryParamDeserialize(""), null).IsSaved);
                Assert.False(bll.GetOptionBoolean(101));
                Assert.Equal("new", bll.GetOptionString(104));
            }
            Assert.Equal("0", Rows<RegionOption>().Single(x => x.OptionType_Id == 101).ValueData);
        }

        /// <summary>
        /// Seeds the given values as consecutive option types starting at 265, loads one file, then
        /// removes every RegionOption in Local and saves, so the next call sees only its own
        /// options.
        /// </summary>
        private static string PhotocopyFromPath(string path, out Photocopy photocopy, params string[] imageOptions)
        {
            Put(imageOptions.Select((x, i) => (DomainObject)new RegionOption { OptionType_Id = 265 + i, ValueData = x }).ToArray());
            using (var uow = new UnitOfWorkPlatform())
            {
                string message;
                photocopy = new PhotocopyBLL.PhotocopyBLL(new List<UserRights>(), uow, new PlatformRegionOptionDAO(uow)).GetPhotocopyFromPath(path, "Operation", out message);
                // ToList takes a copy first, because removing rows while enumerating Local would
                // change the collection being enumerated.
                foreach (var option in uow.DbSet<RegionOption>().Local.ToList())
                    uow.DbSet<RegionOption>().Remove(option);
                uow.SaveChanges();
                return message;
            }
        }

        [Fact]
        public void GetPhotocopyFromPath_ReencodesJpgAndReadsOtherFiles()
        {
            // A 64×64 image of seeded random noise compresses poorly, which makes a re-encoded
            // JPEG clearly smaller than the original file.
            var folder = Directory.CreateTempSubdirectory().FullName;
            var jpg = Path.Combine(folder, "scan.jpg");
            var random = new Random(1);
            using (var bitmap = new Bitmap(64, 64))
            {
                for (int x = 0; x < 64; x++)
                    for (int y = 0; y < 64; y++)
                        bitmap.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
                bitmap.Save(jpg, ImageFormat.Jpeg);
            }
            File.WriteAllText(Path.Combine(folder, "note.txt"), "текст");
            File.WriteAllText(Path.Combine(folder, "empty.pdf"), "");

            Photocopy plain, compressed, text, missing, empty;
            // With all four options at "0", the file loads with an empty message. With "1", "80",
            // "1", "1", the file is still loaded but the message warns that it is over the size
            // limit.
            Assert.Equal("", PhotocopyFromPath(jpg, out plain, "0", "0", "0", "0"));
            Assert.Equal("Размер загружаемого изображения превышает установленный в опциях предел, но всё равно будет загружен.",
                PhotocopyFromPath(jpg, out compressed, "1", "80", "1", "1"));
            // The loaded photocopy gets type JPG, the given object type, number 1 and the
            // signed-in admin's inspectorate.
            Assert.Equal(new object[] { "JPG", "Operation", 1, RegionId }, new object[] { compressed.FileType, compressed.ObjectType, compressed.Number, compressed.Inspectorate_Id });
            // 0xFF 0xD8 is the JPEG start-of-image marker, so the stored bytes are still a JPEG.
            // Being under half the plain size shows that re-encoding took place.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, compressed.Image.Take(2));
            Assert.True(compressed.Image.Length < plain.Image.Length / 2);

            // A file that is not an image is stored byte for byte.
            Assert.Equal("", PhotocopyFromPath(Path.Combine(folder, "note.txt"), out text, "0", "0", "1", "1"));
            Assert.Equal(File.ReadAllBytes(Path.Combine(folder, "note.txt")), text.Image);
            // A missing file, an empty file and a blank path each return their own message. The
            // first two also give a null photocopy.
            Assert.Equal("Файл " + folder + "/none.jpg не найден", PhotocopyFromPath(Path.Combine(folder, "none.jpg"), out missing));
            Assert.Null(missing);
            Assert.Equal("Образ не содержит изображения.", PhotocopyFromPath(Path.Combine(folder, "empty.pdf"), out empty));
            Assert.Null(empty);
            Assert.Equal("Путь к изображению пуст", PhotocopyFromPath(" ", out empty));
        }

        [Fact]
        public void SaveImages_NumbersImagesAfterTheLastOne()
        {
            using (var uow = new UnitOfWorkPlatform())
            {
                var bll = new PhotocopyBLL.PhotocopyBLL(new List<UserRights>(), uow, new PlatformRegionOptionDAO(uow));
                // GetMaxNumber is 0 when the object has no images yet.
                Assert.Equal(0, bll.GetMaxNumber("Operation", 5));
                // Numbering continues per object: object 5 gets 1 and 2, then 3, and object 6
                // starts again at 1. The image saved with object id 0 is absent from the committed
                // rows.
                bll.SaveImages(new List<Photocopy> { new Photocopy { Image = new byte[] { 1 } }, new Photocopy { Image = new byte[] { 2 } } }, 5, "Operation");
                bll.SaveImages(new List<Photocopy> { new Photocopy { Image = new byte[] { 3 } } }, 5, "Operation");
                bll.SaveImages(new List<Photocopy> { new Photocopy { Image = new byte[] { 4 } } }, 6, "Operation");
                bll.SaveImages(new List<Photocopy> { new Photocopy { Image = new byte[] { 5 } } }, 0, "Operation");
                Assert.Equal(3, bll.GetMaxNumber("Operation", 5));
            }
            // Each string is object id, number and the image's only byte, sorted so the check does
            // not depend on row order.
            Assert.Equal(new[] { "5:1:1", "5:2:2", "5:3:3", "6:1:4" }, Rows<Photocopy>().Select(x => x.Object_Id + ":" + x.Number + ":" + x.Image[0]).OrderBy(x => x));
        }
    }
}
