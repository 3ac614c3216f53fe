using System;
using System.Text;

namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// Model groups of the cameras and the model name / number table (SystemAdmin.ModelCamera).
    /// </summary>
    public static class DeviceInfoBasic
    {
        /// <summary>
        /// Model number of the camera model whose name a device-reported name contains
        /// (e.g. "WV-NA202S01"); the longest name wins. -1 when none is found or the kind is
        /// not a camera.
        /// </summary>
        public static int ChangeModelNo(SystemAdmin.eSaDeviceKinds deviceKind, string strName)
        {
            int nModelNo = -1;
            string strModelName = null;
            ChangeModelNoName(deviceKind, strName, ref nModelNo, ref strModelName);
            return nModelNo;
        }

        /// <summary>
        /// Model number and model name (e.g. "SF346") of the camera model whose name the text
        /// (a model name or a save-file name) contains; the longest name wins. False, and the
        /// refs unchanged, when none is found or the kind is not a camera.
        /// </summary>
        public static bool ChangeModelNoName(SystemAdmin.eSaDeviceKinds deviceKind, string strText, ref int nModelNo, ref string strModelName)
        {
            if (SystemAdmin.eSaDeviceKinds.CAMERA != deviceKind || string.IsNullOrEmpty(strText))
            {
                return false;
            }
            string strFound = null;
            foreach (string strName in Enum.GetNames(typeof(SystemAdmin.ModelCamera)))
            {
                if (0 <= strText.IndexOf(strName, StringComparison.OrdinalIgnoreCase) &&
                    (null == strFound || strFound.Length < strName.Length))
                {
                    strFound = strName;
                }
            }
            if (null == strFound)
            {
                return false;
            }
            nModelNo = (int)Enum.Parse(typeof(SystemAdmin.ModelCamera), strFound);
            strModelName = strFound;
            return true;
        }

        /// <summary>
        /// BB series: the HCM7xx models and the HCE48x models.
        /// </summary>
        public static bool IsModelCameraBB(SystemAdmin.ModelCamera modelNo)
        {
            return 0 != IsModelCameraBBNewOld(modelNo);
        }

        /// <summary>
        /// BB type by control lineage: 1 new type (CamCtrlHCM7xx models), -1 old type (HCE481,
        /// controlled as CamCtrlHCM5xx), 0 not BB.
        /// </summary>
        public static int IsModelCameraBBNewOld(SystemAdmin.ModelCamera modelNo)
        {
            switch (modelNo)
            {
                case SystemAdmin.ModelCamera.HCM7xx:
                case SystemAdmin.ModelCamera.HCE480:
                case SystemAdmin.ModelCamera.HCM7xxAvc:
                case SystemAdmin.ModelCamera.HCM7xx2Mp:
                case SystemAdmin.ModelCamera.HCM7xx2MpAvc:
                    return 1;
                case SystemAdmin.ModelCamera.HCE481:
                    return -1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Encoders: the HCE48x models (no fixed maximum image size).
        /// </summary>
        public static bool IsModelEncoder(SystemAdmin.ModelCamera modelNo)
        {
            return SystemAdmin.ModelCamera.HCE480 == modelNo || SystemAdmin.ModelCamera.HCE481 == modelNo;
        }

        /// <summary>
        /// UniphierS kind: 2 for NA202S01..NA104S01 (language files need firmware 1.30),
        /// 1 for NA203S01 and NA222S01 (need 1.61), 0 for other models.
        /// </summary>
        public static int IsModelUniphierS(SystemAdmin.ModelCamera modelNo)
        {
            if (SystemAdmin.ModelCamera.NA202S01 <= modelNo && modelNo <= SystemAdmin.ModelCamera.NA104S01)
            {
                return 2;
            }
            if (SystemAdmin.ModelCamera.NA203S01 == modelNo || SystemAdmin.ModelCamera.NA222S01 == modelNo)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Models in the model table (SystemAdmin.ModelCamera).
        /// </summary>
        public static bool IsSupportCameraOfSystemAdmin(SystemAdmin.ModelCamera modelNo)
        {
            return Enum.IsDefined(typeof(SystemAdmin.ModelCamera), modelNo);
        }

        /// <summary>
        /// Models in the model table while at least one Admin Console program
        /// (iAdminConsoleExes, their count) is there to run them.
        /// </summary>
        public static bool IsSupportCameraOfAdminConsole(SystemAdmin.ModelCamera modelNo, int iAdminConsoleExes)
        {
            return 0 < iAdminConsoleExes && IsSupportCameraOfSystemAdmin(modelNo);
        }

        /// <summary>
        /// The text's digits only ("= 1;" gives "1"); empty for null.
        /// </summary>
        public static string RemoveCharExceptForNumeric(string strText)
        {
            StringBuilder digits = new StringBuilder();
            foreach (char c in strText ?? string.Empty)
            {
                if ('0' <= c && c <= '9')
                {
                    digits.Append(c);
                }
            }
            return digits.ToString();
        }
    }
}
