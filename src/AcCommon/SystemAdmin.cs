namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// Device kinds, model numbers, job states and property values shared by all devices.
    /// </summary>
    public static class SystemAdmin
    {
        /// <summary>
        /// Kinds of devices.
        /// </summary>
        public enum eSaDeviceKinds
        {
            CAMERA = 1,
            Camera = CAMERA,
            eREC = 2,
            MOBILE = CAMERA,
        }

        /// <summary>
        /// Camera model numbers (the ModelNo of the camera classes). SF346 and SW458 are the
        /// numbers their classes return, SF342 the one of DeviceCtrl.ModelNoIndex.SF342.
        /// NA202S01..NA104S01 is a range that holds no other model.
        /// </summary>
        public enum ModelCamera
        {
            SF346 = AcRecCamCtrl.DeviceCtrl.SF_346,
            SW458 = AcRecCamCtrl.DeviceCtrl.SW_458,
            SF342 = AcRecCamCtrl.DeviceCtrl.SF_342,
            HCM7xx = 210,
            HCE480 = 211,
            HCM7xxAvc = 212,
            HCM7xx2Mp = 213,
            HCM7xx2MpAvc = 214,
            HCE481 = 215,
            NA202S01 = 216,
            NA104S01 = 217,
            NA203S01 = 218,
            NA222S01 = 219,
        }

        /// <summary>
        /// Recorder model numbers; ND300 and ND300A are DeviceCtrl.REC_300_MODEL and REC_300A_MODEL.
        /// </summary>
        public enum ModelRecorder
        {
            NET4HD = 11,
            NET8HD = 12,
            NET16HD = 13,
            NET8N = 14,
            DG8HD = 15,
            NET16N = 16,
            ND300 = 300,
            ND300A = 301,
        }

        /// <summary>
        /// States of a device in an up/download job, reported through TargetDeviceInfo.
        /// </summary>
        public enum eProgressDeviceStates
        {
            EXECUTING = 0,
            eProgress = EXECUTING,
            COMPLETED = 1,
            eComplete = COMPLETED,
            FTPStatusAdded = 2,
        }

        /// <summary>
        /// Snapshot image size: 0 asks for 320 pixels wide, any other value for 640.
        /// </summary>
        public enum eSaImageCaptureSizeKinds
        {
        }

        /// <summary>
        /// Values of camera properties that the model classes turn into device values.
        /// </summary>
        public static class DevicePropData
        {
            /// <summary>
            /// Maximum image size (1 = VGA, 2 = SXGA, as the HCM7xx MaxResolution CGI).
            /// </summary>
            public enum ImgCmnMaxImageSizeDef
            {
                VGA = 1,
                SXGA = 2,
            }

            /// <summary>
            /// MPEG resolutions.
            /// </summary>
            public enum Resolution
            {
                XGA_192 = 0,
                QVGA = 1,
                VGA = 2,
                SXGA = 3,
            }

            /// <summary>
            /// MPEG frame rates.
            /// </summary>
            public enum FrameRate
            {
                TwoScreenPerSecond = 0,
                FourScreenPerSecond = 1,
                FiveScreenPerSecond = 2,
                SevenScreenPerSecond = 3,
            }

            /// <summary>
            /// MPEG bandwidths.
            /// </summary>
            public enum ffMpeg
            {
                Kbps_64 = 0,
                Kbps_128 = 1,
                Kbps_256 = 2,
                Kbps_384 = 3,
                Kbps_512 = 4,
                Kbps_768 = 5,
                Kbps_1024 = 6,
                Kbps_1536 = 7,
                Kbps_2048 = 8,
                Kbps_3072 = 9,
                Kbps_4096 = 10,
                Kbps_4096Free = 11,
                Kbps_FreeLimited = 12,
            }

            /// <summary>
            /// Video codecs; any other value is MPEG-4.
            /// </summary>
            public enum ffMpegCodecKind
            {
                H264 = 1,
            }

            /// <summary>
            /// Stream settings.
            /// </summary>
            public enum Stream
            {
                Off = 0,
            }
        }
    }
}
