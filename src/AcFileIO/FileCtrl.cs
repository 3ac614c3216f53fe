using System;
using System.IO;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcFileIO
{
    /// <summary>
    /// Saving and removing the files a device job downloads.
    /// </summary>
    public class FileCtrl
    {
        /// <summary>
        /// Writes the data to the file (replacing it); (5000, 5000), or (5007, 5008) when it
        /// cannot be written.
        /// </summary>
        public int Save(byte[] data, string fileName)
        {
            try
            {
                File.WriteAllBytes(fileName, data);
            }
            catch (IOException ex)
            {
                AcCommon.SharedInstance.AppLog.Write(ex.ToString());
                return DeviceCtrl.MakeDllRetCode(5007, 5008);
            }
            catch (UnauthorizedAccessException ex)
            {
                AcCommon.SharedInstance.AppLog.Write(ex.ToString());
                return DeviceCtrl.MakeDllRetCode(5007, 5008);
            }
            return DeviceCtrl.MakeDllRetCode(DeviceCtrl.ERR_NO, DeviceCtrl.ERR_NO);
        }

        /// <summary>
        /// True when a Save result is a success.
        /// </summary>
        public static bool IsSuccess(int retCode)
        {
            return DeviceCtrl.IsSuccess(retCode);
        }

        /// <summary>
        /// The detail part of a Save result.
        /// </summary>
        public static int GetDllErrDetail(int retCode)
        {
            return DeviceCtrl.GetDllErrDetail(retCode);
        }

        /// <summary>
        /// Deletes the file if it exists.
        /// </summary>
        public static void RemoveFile(string fileName)
        {
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }
    }
}
