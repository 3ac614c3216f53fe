namespace Lorvolin.Bus.AdminConsole.AcRecCamCtrl
{
    public partial class DeviceCtrl
    {
        /// <summary>
        /// Model numbers that only the camera model classes' ModelNo gives.
        /// </summary>
        public const int NW_960 = 7;
        public const int NP_304 = 9;
        public const int NP_502 = DSP_ETHERCAM_TYPE_NP502;
        public const int GX_E500 = 86;
        public const int SW_598 = 119;
        public const int SW_158 = 121;
        public const int SP_307 = 123;
        public const int SFV_631L = 132;
    }
}
