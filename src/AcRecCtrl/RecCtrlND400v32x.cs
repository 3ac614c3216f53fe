/*
 * Adds four camera-model translations over the v31x tables and replaces the property upload with a
 * download, merge and upload sequence. UploadProperty fetches the recorder's current setup into a
 * temporary file under SharedInstance.DataPath and copies the user's file to a second temporary
 * file. It passes the downloaded file, the user's file and the copy to
 * DataFileNd4V32x.MergeFileBin2, uploads the copy, then deletes both temporaries. A failed
 * download returns its result code before the copy is made.
 */
using System;
using System.IO;
using System.Net;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcFileIO;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
    public class RecCtrlND400v32x : RecCtrlND400v31x
    {
        public RecCtrlND400v32x()
            : base()
        {
            bool fInitFinish = false;

            try
            {
                // カメラモデル増えてるので対応
                this.m_tblCamModel.Add(0x68, 0x57); // WV-S2541
                // Targets are not in key order: 0x65, 0x66, 0x67 and 0x68 map to 0x58, 0x59, 0x56
                // and 0x57.
                this.m_tblCamModel.Add(0x66, 0x59); // WV-SFV481L
                this.m_tblCamModel.Add(0x67, 0x56); // WV-SFV311L
                this.m_tblCamModel.Add(0x65, 0x58); // WV-SFV781L

                fInitFinish = true;
            }
            finally
            {
                if (false == fInitFinish)
                    base.Dispose(true);
            }
        }

        protected override RecProperties CreateRecorderProperty()
        {
            return new RecPropertiesNd4V32x();
        }

        protected override DataFileCtrl CreateDataFileControl()
        {
            return new DataFileNd4V32x();
        }

        public override int UploadProperty(IPAddress iPAddr, int httpPortNo, int ftpPortNo, string userName, string password, string uploadFileName, ref DeviceCtrl.StGetInfo getInfo)
        {
            const bool IsEnableLog = true;

            // Checked before any field changes, so a null address leaves the stored credentials
            // and ports as they were.
            if (null == iPAddr)
                throw new ArgumentNullException("ipAddr");

            // Credentials and ports are kept in instance fields. The download and upload calls
            // below receive only the address, paths and flags.
            m_strAdminUserName = userName;
            m_strAdminPassword = password;
            m_nFtpPortNo = ftpPortNo;
            m_nHttpPortNo = httpPortNo;

            string strFileNameSourceTemp;
            string strFileNameTarget;
            // Each name is the address text from ConvertIp, then 12 random characters, then the
            // extension. The two names use separate random strings, and both stay bare names until
            // they are combined with DataPath below.
            strFileNameSourceTemp = "";
            strFileNameSourceTemp += ConvertIp.ToString(iPAddr.GetAddressBytes());
            strFileNameSourceTemp += StdProtocolCommon.CreateRandString(12);
            strFileNameSourceTemp += ".tmp";
            strFileNameTarget = "";
            strFileNameTarget += ConvertIp.ToString(iPAddr.GetAddressBytes());
            strFileNameTarget += StdProtocolCommon.CreateRandString(12);
            strFileNameTarget += ".bin";

            // IsEnableLog is the constant true, so this logs only when SharedInstance.EnableLog is
            // on.
            if (IsEnableLog == SharedInstance.EnableLog)
            {
                SharedInstance.AppLog.Write(
                    String.Format(
                        null,
                        "ND400 download temporary file name : {0:s}",
                        new Object[1] { strFileNameSourceTemp }
                    )
                );
            }

            int nResult;
            string strLogPath = null;
            // With fSaveFile true, the setup is downloaded into DataPath under the temporary name.
            // strLogPath is passed by reference and is handed on to UploadProperties later.
            nResult = DownloadSetupFile(
                    iPAddr,
                    SharedInstance.DataPath,
                    strFileNameSourceTemp,
                    /* fSaveFile */ true,
                    /* out */ ref strLogPath
                );

            // A failed download ends the upload here and returns the download's own result code.
            if (DeviceCtrl.IsSuccess(nResult) == false)
                return nResult;

            // The download took DataPath and the bare name separately; the copy, merge, upload and
            // removal below need full paths.
            strFileNameSourceTemp = Path.Combine(SharedInstance.DataPath, strFileNameSourceTemp);
            strFileNameTarget = Path.Combine(SharedInstance.DataPath, strFileNameTarget);

            if (strFileNameTarget != null)
            {
                // The third argument true overwrites any existing file at the target path.
                File.Copy(uploadFileName, strFileNameTarget, true);
            }

            ((DataFileNd4V32x)CreateDataFileControl()).MergeFileBin2(strFileNameSourceTemp, uploadFileName, strFileNameTarget, 0xF7F000FC);

            // The target path handed to MergeFileBin2 above is the file uploaded here. The cast
            // before it requires CreateDataFileControl to return a DataFileNd4V32x or a subtype;
            // otherwise an InvalidCastException is thrown.
            nResult = UploadProperties(iPAddr, strLogPath, strFileNameTarget, false);

            // Both temporaries are removed whatever UploadProperties returned, and its result is
            // then passed back unchanged.
            RemoveFile(strFileNameTarget);
            RemoveFile(strFileNameSourceTemp);

            return nResult;
        }
    }
}
