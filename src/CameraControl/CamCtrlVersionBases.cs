using System;
using System.Net;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// SP-302 firmware 1.8 and later: the SP302 upload plus the fog correction group (Setdata1ParamToUploadSP305v18).
    /// </summary>
    public class CamCtrlSP302v18 : CamCtrlSP302
    {
        /// <summary>
        /// Setdata1 CGIs of CamCtrlSP302, then the fog correction group appended to the same arrays.
        /// </summary>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            int nRet = base.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
            if (!DeviceCtrl.IsSuccess(nRet))
            {
                return nRet;
            }
            return Setdata1ParamToUploadSP305v18(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
        }
    }

    /// <summary>
    /// SP-304 firmware 1.8 and later: the SP304 upload plus the fog correction group (Setdata1ParamToUploadSP305v18).
    /// </summary>
    public class CamCtrlSP304v18 : CamCtrlSP304
    {
        /// <summary>
        /// Setdata1 CGIs of CamCtrlSP304, then the fog correction group appended to the same arrays.
        /// </summary>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            int nRet = base.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
            if (!DeviceCtrl.IsSuccess(nRet))
            {
                return nRet;
            }
            return Setdata1ParamToUploadSP305v18(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
        }
    }

    /// <summary>
    /// SP-305 firmware 1.8 and later: the SP305 upload plus the fog correction group (Setdata1ParamToUploadSP305v18).
    /// </summary>
    public class CamCtrlSP305v18 : CamCtrlSP305
    {
        /// <summary>
        /// Setdata1 CGIs of CamCtrlSP305, then the fog correction group appended to the same arrays.
        /// </summary>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            int nRet = base.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
            if (!DeviceCtrl.IsSuccess(nRet))
            {
                return nRet;
            }
            return Setdata1ParamToUploadSP305v18(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
        }
    }

    /// <summary>
    /// SP-306 firmware 1.8 and later: the SP306 upload plus the fog correction group (Setdata1ParamToUploadSP305v18).
    /// </summary>
    public class CamCtrlSP306v18 : CamCtrlSP306
    {
        /// <summary>
        /// Setdata1 CGIs of CamCtrlSP306, then the fog correction group appended to the same arrays.
        /// </summary>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            int nRet = base.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
            if (!DeviceCtrl.IsSuccess(nRet))
            {
                return nRet;
            }
            return Setdata1ParamToUploadSP305v18(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
        }
    }

    /// <summary>
    /// SF-332 firmware 1.8 and later: the SF332 upload plus the fog correction group (Setdata1ParamToUploadSP305v18).
    /// </summary>
    public class CamCtrlSF332v18 : CamCtrlSF332
    {
        /// <summary>
        /// Setdata1 CGIs of CamCtrlSF332, then the fog correction group appended to the same arrays.
        /// </summary>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            int nRet = base.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
            if (!DeviceCtrl.IsSuccess(nRet))
            {
                return nRet;
            }
            return Setdata1ParamToUploadSP305v18(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
        }
    }

    /// <summary>
    /// SF-334 firmware 1.8 and later: the SF334 upload plus the fog correction group (Setdata1ParamToUploadSP305v18).
    /// </summary>
    public class CamCtrlSF334v18 : CamCtrlSF334
    {
        /// <summary>
        /// Setdata1 CGIs of CamCtrlSF334, then the fog correction group appended to the same arrays.
        /// </summary>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            int nRet = base.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
            if (!DeviceCtrl.IsSuccess(nRet))
            {
                return nRet;
            }
            return Setdata1ParamToUploadSP305v18(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
        }
    }

    /// <summary>
    /// SF-335 firmware 1.8 and later: the SF335 upload plus the fog correction group (Setdata1ParamToUploadSP305v18).
    /// </summary>
    public class CamCtrlSF335v18 : CamCtrlSF335
    {
        /// <summary>
        /// Setdata1 CGIs of CamCtrlSF335, then the fog correction group appended to the same arrays.
        /// </summary>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            int nRet = base.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
            if (!DeviceCtrl.IsSuccess(nRet))
            {
                return nRet;
            }
            return Setdata1ParamToUploadSP305v18(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
        }
    }

    /// <summary>
    /// SC-384 firmware 1.8 and later: the SC384 upload plus the subject distance group (Setdata1ParamToUploadSC384v18).
    /// </summary>
    public class CamCtrlSC384v18 : CamCtrlSC384
    {
        /// <summary>
        /// Setdata1 CGIs of CamCtrlSC384, then the subject distance group appended to the same arrays.
        /// </summary>
        protected override int Setdata1ParamToUpload(string strSetData, ref int[] iCGIhttpMethod, ref string[] strCGIName, ref string[] strCGIParm)
        {
            int nRet = base.Setdata1ParamToUpload(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
            if (!DeviceCtrl.IsSuccess(nRet))
            {
                return nRet;
            }
            return Setdata1ParamToUploadSC384v18(strSetData, ref iCGIhttpMethod, ref strCGIName, ref strCGIParm);
        }
    }

    /// <summary>
    /// SP-508 firmware 1.3 and later: the setup file holds two EEPROM blocks (the v13 way of CameraControlSp509v13).
    /// </summary>
    public class CamCtrlSP508v13 : CamCtrlSP508
    {
        /// <summary>
        /// Setup file saved under CurSetupFileName, in the version-2 form with every EEPROM block.
        /// </summary>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, this.CurSetupFileName, false, 2);
        }

        /// <summary>
        /// Setup file saved under the given name, in the version-2 form with every EEPROM block.
        /// </summary>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, strWinSaveFileName, false, 2);
        }

        /// <summary>
        /// One EEPROM block per call, at the addresses of PropCameraSP509v13.
        /// </summary>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            return GetCamEvrV13(ipAddr, ref numData, ref addData, ref sizeData, ref resData);
        }
    }

    /// <summary>
    /// SF-539 firmware 1.3 and later: the setup file holds two EEPROM blocks (the v13 way of CameraControlSp509v13).
    /// </summary>
    public class CamCtrlSF539v13 : CamCtrlSF539
    {
        /// <summary>
        /// Setup file saved under CurSetupFileName, in the version-2 form with every EEPROM block.
        /// </summary>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, this.CurSetupFileName, false, 2);
        }

        /// <summary>
        /// Setup file saved under the given name, in the version-2 form with every EEPROM block.
        /// </summary>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, strWinSaveFileName, false, 2);
        }

        /// <summary>
        /// One EEPROM block per call, at the addresses of PropCameraSP509v13.
        /// </summary>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            return GetCamEvrV13(ipAddr, ref numData, ref addData, ref sizeData, ref resData);
        }
    }

    /// <summary>
    /// SW-558 firmware 1.3 and later: the setup file holds two EEPROM blocks (the v13 way of CameraControlSp509v13).
    /// </summary>
    public class CamCtrlSW558v13 : CamCtrlSW558
    {
        /// <summary>
        /// Setup file saved under CurSetupFileName, in the version-2 form with every EEPROM block.
        /// </summary>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, this.CurSetupFileName, false, 2);
        }

        /// <summary>
        /// Setup file saved under the given name, in the version-2 form with every EEPROM block.
        /// </summary>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, strWinSaveFileName, false, 2);
        }

        /// <summary>
        /// One EEPROM block per call, at the addresses of PropCameraSP509v13.
        /// </summary>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            return GetCamEvrV13(ipAddr, ref numData, ref addData, ref sizeData, ref resData);
        }
    }

    /// <summary>
    /// SF-548 firmware 1.3 and later: the setup file holds two EEPROM blocks (the v13 way of CameraControlSp509v13).
    /// </summary>
    public class CamCtrlSF548v13 : CamCtrlSF548
    {
        /// <summary>
        /// Setup file saved under CurSetupFileName, in the version-2 form with every EEPROM block.
        /// </summary>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, this.CurSetupFileName, false, 2);
        }

        /// <summary>
        /// Setup file saved under the given name, in the version-2 form with every EEPROM block.
        /// </summary>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, strWinSaveFileName, false, 2);
        }

        /// <summary>
        /// One EEPROM block per call, at the addresses of PropCameraSP509v13.
        /// </summary>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            return GetCamEvrV13(ipAddr, ref numData, ref addData, ref sizeData, ref resData);
        }
    }

    /// <summary>
    /// SF-538 firmware 1.3 and later: the setup file holds two EEPROM blocks (the v13 way of CameraControlSp509v13).
    /// </summary>
    public class CamCtrlSF538v13 : CamCtrlSF538
    {
        /// <summary>
        /// Setup file saved under CurSetupFileName, in the version-2 form with every EEPROM block.
        /// </summary>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath)
        {
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, this.CurSetupFileName, false, 2);
        }

        /// <summary>
        /// Setup file saved under the given name, in the version-2 form with every EEPROM block.
        /// </summary>
        public override int DownloadSetupFile(IPAddress ipAddr, string strWinSavePath, string strWinSaveFileName)
        {
            return DownloadSetupFile_Multi(ipAddr, strWinSavePath, strWinSaveFileName, false, 2);
        }

        /// <summary>
        /// One EEPROM block per call, at the addresses of PropCameraSP509v13.
        /// </summary>
        protected override int GetCamEvr(IPAddress ipAddr, ref byte[] numData, ref byte[] addData, ref byte[] sizeData, ref byte[] resData)
        {
            return GetCamEvrV13(ipAddr, ref numData, ref addData, ref sizeData, ref resData);
        }
    }
}
