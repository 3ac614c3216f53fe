using System;
using System.IO;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcFileIO
{
    /// <summary>
    /// Setup file of the ND400 recorder, firmware v1.2x. The file starts with "ND4V" and a table
    /// of 32 sections (offset and length, each a little-endian uint32); section n holds the
    /// settings that bit n of a merge mask stands for.
    /// </summary>
    public class DataFileNd4V12x : DataFileCtrl
    {
        /// <summary>
        /// The file's first four bytes, "ND4V".
        /// </summary>
        public static readonly byte[] FileType = new byte[] { 0x4E, 0x44, 0x34, 0x56 };

        /// <summary>
        /// Number of sections, one per bit of a merge mask.
        /// </summary>
        public const int SectionCount = 32;

        /// <summary>
        /// Size of the header: the file type and the section table.
        /// </summary>
        public const int HeaderSize = 4 + SectionCount * 8;
    }

    /// <summary>
    /// ND400 firmware v2.0x setup file.
    /// </summary>
    public class DataFileNd4V20x : DataFileNd4V12x
    {
    }

    /// <summary>
    /// ND400 firmware v2.1x setup file.
    /// </summary>
    public class DataFileNd4V21x : DataFileNd4V20x
    {
    }

    /// <summary>
    /// ND400 firmware v2.2x setup file.
    /// </summary>
    public class DataFileNd4V22x : DataFileNd4V21x
    {
    }

    /// <summary>
    /// ND400 firmware v2.4x setup file.
    /// </summary>
    public class DataFileNd4V24x : DataFileNd4V22x
    {
    }

    /// <summary>
    /// ND400 firmware v2.5x setup file.
    /// </summary>
    public class DataFileNd4V25x : DataFileNd4V24x
    {
    }

    /// <summary>
    /// ND400 firmware v3.0x setup file.
    /// </summary>
    public class DataFileNd4V30x : DataFileNd4V25x
    {
    }

    /// <summary>
    /// ND400 firmware v3.1x setup file.
    /// </summary>
    public class DataFileNd4V31x : DataFileNd4V30x
    {
    }

    /// <summary>
    /// ND400 firmware v3.2x setup file, from which on an upload file is merged into the
    /// recorder's current file before it is sent.
    /// </summary>
    public class DataFileNd4V32x : DataFileNd4V31x
    {
        /// <summary>
        /// Writes <paramref name="targetFile"/>: the upload file, except that each section whose
        /// bit in <paramref name="mask"/> is 0 comes from the recorder's current file (so those
        /// settings stay as on the recorder). Throws AdminConsoleException (5007, 5008) when a
        /// file is not an ND4V file or a kept section differs in length.
        /// </summary>
        public void MergeFileBin2(string currentFile, string uploadFile, string targetFile, uint mask)
        {
            byte[] current = File.ReadAllBytes(currentFile);
            byte[] merged = File.ReadAllBytes(uploadFile);
            CheckFileType(current);
            CheckFileType(merged);

            for (int n = 0; n < SectionCount; n++)
            {
                if (0 != (mask & (1u << n)))
                {
                    continue;
                }
                int curOffset, curLength, newOffset, newLength;
                GetSection(current, n, out curOffset, out curLength);
                GetSection(merged, n, out newOffset, out newLength);
                if (curLength != newLength)
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, 5008));
                }
                Array.Copy(current, curOffset, merged, newOffset, curLength);
            }
            File.WriteAllBytes(targetFile, merged);
        }

        private static void CheckFileType(byte[] data)
        {
            if (data.Length < HeaderSize)
            {
                throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, 5008));
            }
            for (int i = 0; i < FileType.Length; i++)
            {
                if (data[i] != FileType[i])
                {
                    throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, 5008));
                }
            }
        }

        private static void GetSection(byte[] data, int n, out int offset, out int length)
        {
            offset = (int)BitConverter.ToUInt32(data, 4 + n * 8);
            length = (int)BitConverter.ToUInt32(data, 4 + n * 8 + 4);
            if (offset < HeaderSize || length < 0 || (long)offset + length > data.Length)
            {
                throw new AdminConsoleException(DeviceCtrl.MakeDllRetCode(5007, 5008));
            }
        }
    }

    /// <summary>
    /// ND400 firmware v3.3x setup file (also used by v3.4x).
    /// </summary>
    public class DataFileNd4V33x : DataFileNd4V32x
    {
    }

    /// <summary>
    /// ND400 firmware v4.1x setup file.
    /// </summary>
    public class DataFileNd4V41x : DataFileNd4V33x
    {
    }
}
