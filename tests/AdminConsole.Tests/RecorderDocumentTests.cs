/*
 * Covers the recorder settings document and the file converters. It checks PropRecorder's
 * defaults, its deep copy and its round trip through DeviceFileFormat's setup file, then the ND4V
 * section merge driven by a bit mask, then BinaryConvert's hex dump. The constructor creates a
 * GUID-named temp folder and Dispose deletes it. xUnit builds a new instance for each test, so
 * every test starts with an empty folder.
 */
using System;
using System.IO;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;
using Xunit;

namespace Lorvolin.Bus.AdminConsole.Tests
{
	public class RecorderDocumentTests : IDisposable
	{
		private readonly string m_dir = Path.Combine(Path.GetTempPath(), "RecDocTests" + Guid.NewGuid().ToString("N"));

		public RecorderDocumentTests()
		{
			Directory.CreateDirectory(m_dir);
		}

		public void Dispose()
		{
			Directory.Delete(m_dir, true);
		}

		[Fact]
		public void RecorderPropertyDefaultsCopyAndSetupFile()
		{
			PropRecorder prop = new PropRecorder();
			prop.ModelNo = 3;
			// DefaultInitial fills the defaults for the model set just before it. It leaves
			// f_change false, so loading defaults does not count as a change.
			prop.DefaultInitial();
			Assert.Equal(21, prop.FtpPortNo);
			Assert.Equal("80", prop.AH.GetText("setupdata/communicate/nwbase/httpport"));
			Assert.Equal(32, prop.RegistCamera.Length);
			Assert.Equal("", prop.LoginAdminUserName);
			Assert.False(prop.f_change);
			// GetValue returns object, so it is cast; the IPv4 address key holds two InfoIpAddr
			// entries.
			Assert.Equal(2, ((InfoIpAddr[])prop.GetValue(PropUnit.CommonPropertyKeys.iipIpV4Address)).Length);

			prop.AdminUserAcct.UserName = "admin";
			prop.AdminUserAcct.Password = "secret";
			prop.RegistCamera[3].Title = "Gate";
			prop.SummerTime[1] = 5;
			prop.EnableNtp = true;
			prop.SetClock = new DateTime(2024, 5, 6);

			// The copy is deep: later changes to the original do not reach it.
			PropRecorder copy = new PropRecorder(prop);
			prop.RegistCamera[3].Title = "Changed";
			prop.AdminUserAcct.UserName = "other";
			// LoginAdminUserName reads the AdminUserAcct name that was set before the copy was
			// made.
			Assert.Equal("admin", copy.LoginAdminUserName);
			Assert.Equal("secret", copy.LoginAdminPassword);
			Assert.Equal("Gate", copy.RegistCamera[3].Title);
			Assert.Equal(5, copy.SummerTime[1]);
			Assert.True(copy.EnableNtp);
			Assert.Equal(new DateTime(2024, 5, 6), copy.SetClock);
			Assert.Equal(3, copy.ModelNo);

			// Saved as the recorder's setup document and read back.
			string file = Path.Combine(m_dir, "rec.xml");
			PropRecorder loaded = null;
			using (DeviceFileFormat format = new DeviceFileFormat())
			{
				// Both calls return 0 on success. The first writes copy to the file, and the
				// second builds loaded from it through the ref argument.
				Assert.Equal(0, format.ConvertRecSetupFile(copy, file));
				Assert.Equal(0, format.ConvertFileRecSetup(file, ref loaded));
			}
			Assert.Equal("Gate", loaded.RegistCamera[3].Title);
			Assert.Equal("admin", loaded.LoginAdminUserName);
			Assert.Equal(5, loaded.SummerTime[1]);
			// The reloaded document has all 16 user accounts even though none were set.
			Assert.Equal(16, loaded.UserAcc.Length);

			copy.ModelNo = 4;
			// Any setter such as ModelNo raises f_change.
			Assert.True(copy.f_change);

			// A document without the lists still reads with the recorder's full lists.
			PropRecorder bare = new PropRecorder();
			// GetAll on a fresh object still gives all 32 cameras, each with an empty title.
			bare.GetAll();
			Assert.Equal(32, bare.RegistCamera.Length);
			Assert.Equal("", bare.RegistCamera[31].Title);
		}

		[Fact]
		public void Nd400SetupFileMergeKeepsMaskedOutSections()
		{
			// Section n of the merge comes from the upload file when mask bit n is set and from
			// the current file when it is clear.
			const uint mask = 0xF7F000FC;
			string current = Path.Combine(m_dir, "current.tmp");
			string upload = Path.Combine(m_dir, "upload.bin");
			string target = Path.Combine(m_dir, "target.bin");
			File.WriteAllBytes(current, MakeNd4vFile(0));
			File.WriteAllBytes(upload, MakeNd4vFile(100));

			DataFileNd4V32x dataFile = new DataFileNd4V33x();
			// The call goes through a DataFileNd4V32x variable while the object is a
			// DataFileNd4V33x.
			dataFile.MergeFileBin2(current, upload, target, mask);

			byte[] merged = File.ReadAllBytes(target);
			for (int n = 0; n < 32; n++)
			{
				// Upload sections hold 100 + n and current ones hold n, so the byte read shows
				// where each section came from. For example, section 5 reads 105 if bit 5 is set
				// and 5 if it is clear.
				int expected = (0 != (mask & (1u << n)) ? 100 : 0) + n;
				Assert.Equal(expected, merged[DataFileNd4V12x.HeaderSize + n * 4]);
			}

			// 300 zero bytes lack the FileType header, and the merge throws AdminConsoleException
			// instead of writing.
			File.WriteAllBytes(current, new byte[300]);
			Assert.Throws<AdminConsoleException>(() => dataFile.MergeFileBin2(current, upload, target, mask));
		}

		[Fact]
		public void BinaryFileConvertsToReadableText()
		{
			string file = Path.Combine(m_dir, "nv200.bin");
			byte[] data = new byte[20];
			for (int i = 0; i < data.Length; i++)
			{
				// The bytes run 0x41 to 0x54, which in ASCII are the letters A to T.
				data[i] = (byte)(0x41 + i);
			}
			File.WriteAllBytes(file, data);
			string outFolder = Path.Combine(m_dir, "ViewingData");

			BinaryConvert convert = new BinaryConvert();
			convert.BinaryConvertText(file, outFolder, 0, -1);

			Assert.True(DeviceCtrl.IsSuccess(DeviceCtrl.BinaryConvertResultChange(convert.ResultMessage)));
			string[] lines = File.ReadAllLines(Path.Combine(outFolder, "nv200.bin.txt"));
			Assert.Equal(2, lines.Length);
			// Each line is an 8-digit hex offset, a colon, 16 hex bytes, two spaces and the
			// printable text.
			Assert.Equal("00000000: 41 42 43 44 45 46 47 48 49 4A 4B 4C 4D 4E 4F 50  ABCDEFGHIJKLMNOP", lines[0]);
			// The short last row is padded with spaces where the missing bytes would be, so its
			// text column lines up with the rows above.
			Assert.StartsWith("00000010: 51 52 53 54   ", lines[1]);
			Assert.EndsWith("  QRST", lines[1]);

			// A missing input sets ResultMessage to InputFileNotFound, and
			// BinaryConvertResultChange maps that to a failing code.
			convert.BinaryConvertText(Path.Combine(m_dir, "missing.bin"), outFolder, 0, -1);
			Assert.Equal(BinaryConvert.ResultMessages.InputFileNotFound, convert.ResultMessage);
			Assert.False(DeviceCtrl.IsSuccess(DeviceCtrl.BinaryConvertResultChange(convert.ResultMessage)));
		}

		// An ND4V file with 32 sections of 4 bytes, section n filled with (fill + n).
		private static byte[] MakeNd4vFile(int fill)
		{
			byte[] data = new byte[DataFileNd4V12x.HeaderSize + 32 * 4];
			// Bytes 0 to 3 hold FileType. From byte 4 there is a table of 32 entries of 8 bytes
			// each: a uint offset and a uint length. For example, entry 1 sits at bytes 12 to 19
			// and holds HeaderSize + 4 and 4.
			Array.Copy(DataFileNd4V12x.FileType, data, 4);
			for (int n = 0; n < 32; n++)
			{
				int offset = DataFileNd4V12x.HeaderSize + n * 4;
				BitConverter.GetBytes((uint)offset).CopyTo(data, 4 + n * 8);
				BitConverter.GetBytes(4u).CopyTo(data, 4 + n * 8 + 4);
				for (int i = 0; i < 4; i++)
				{
					data[offset + i] = (byte)(fill + n);
				}
			}
			return data;
		}
	}
}
