/*
 * Picks and builds the camera-control object for a camera from its model number and firmware
 * version string. CreateTable builds one flat table of rows once, when the class is first used.
 * Most rows are written out; the NT304/NT314 rows are generated in a loop. Create turns the
 * version string into a number, scans every row for the best match and calls that row's delegate,
 * so each call returns a new instance. After initialisation the table is only read, and callers
 * must handle a null result for an unknown model.
 */
using System;
using System.Collections.Generic;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcRecCamCtrl;

namespace Lorvolin.Bus.AdminConsole.CameraControl
{
    /// <summary>
    /// The camera model classes by model number and firmware version: the later-firmware classes
    /// (Latest, v7, v13, v15, v18, v20, v42) take over from their first version on.
    /// </summary>
    public static class CamCtrlFactory
    {
        /// <summary>
        /// One row: model number, first firmware version (major * 100 + minor), the class.
        /// </summary>
        private class ModelRow
        {
            /// <summary>
            /// Model number the row answers to. Several rows may share it, one per firmware step.
            /// </summary>
            public int m_nModelNo;
            /// <summary>
            /// Lowest firmware number this row applies to. A value of 0 makes the row the model's
            /// fallback for every version number of 0 or more.
            /// </summary>
            public int m_nFirstVersion;
            /// <summary>
            /// Builds a new instance on each call. It runs only in Create, after this row has won
            /// the match.
            /// </summary>
            public Func<CamCtrl> m_Create;

            /// <summary>
            /// Stores the three values as given; nothing is validated. A row with a null delegate
            /// would only fail when Create picks it.
            /// </summary>
            public ModelRow(int nModelNo, int nFirstVersion, Func<CamCtrl> create)
            {
                m_nModelNo = nModelNo;
                m_nFirstVersion = nFirstVersion;
                m_Create = create;
            }
        }

        /// <summary>
        /// Firmware 2.00: the legacy cameras' Latest classes (the engine's "Ver1.xx" split).
        /// </summary>
        private const int VER_LATEST = 200;

        /// <summary>
        /// Filled once by the static initializer. CreateTable uses only the constant VER_LATEST, so
        /// the field's position among the static members does not matter. If CreateTable threw,
        /// every later use of the class would fail with a TypeInitializationException.
        /// </summary>
        private static readonly ModelRow[] s_ModelTable = CreateTable();

        /// <summary>
        /// The rows, model by model.
        /// </summary>
        private static ModelRow[] CreateTable()
        {
            // The order of the rows does not decide the match; Create compares first versions. To
            // support a new firmware step, add a row with its first version. A model also needs a
            // row with first version 0, or versions below its lowest first version get null. Two
            // rows with the same model and the same first version would make only the earlier one
            // reachable.
            ModelRow[] rows =
            {
                new ModelRow(DeviceCtrl.NF_284, 0, () => new CamCtrlNF28x()),
                new ModelRow(DeviceCtrl.NF_284, VER_LATEST, () => new CamCtrlNF28xLatest()),
                new ModelRow(DeviceCtrl.NP_244, 0, () => new CamCtrlNP24x()),
                new ModelRow(DeviceCtrl.NP_244, VER_LATEST, () => new CamCtrlNP24xLatest()),
                new ModelRow(DeviceCtrl.NP_1000, 0, () => new CamCtrlNP100x()),
                new ModelRow(DeviceCtrl.NS_202, 0, () => new CamCtrlNS202()),
                new ModelRow(DeviceCtrl.NS_202, VER_LATEST, () => new CamCtrlNS202Latest()),
                new ModelRow(DeviceCtrl.NS_202A, 0, () => new CamCtrlNS202A()),
                new ModelRow(DeviceCtrl.NS_202A, VER_LATEST, () => new CamCtrlNS202ALatest()),
                new ModelRow(DeviceCtrl.NW_484, 0, () => new CamCtrlNW484()),
                new ModelRow(DeviceCtrl.NW_484, VER_LATEST, () => new CamCtrlNW484Latest()),
                new ModelRow(DeviceCtrl.NS_950, 0, () => new CamCtrlNS950()),
                new ModelRow(DeviceCtrl.NS_950, VER_LATEST, () => new CamCtrlNS950Latest()),
                new ModelRow(DeviceCtrl.NW_960, 0, () => new CamCtrlNW960()),
                new ModelRow(DeviceCtrl.NW_960, VER_LATEST, () => new CamCtrlNW960Latest()),
                new ModelRow(DeviceCtrl.NF_302, 0, () => new CamCtrlNF302()),
                new ModelRow(DeviceCtrl.NF_302, VER_LATEST, () => new CamCtrlNF302Latest()),
                new ModelRow(DeviceCtrl.NP_304, 0, () => new CamCtrlNP304()),
                new ModelRow(DeviceCtrl.NP_304, VER_LATEST, () => new CamCtrlNP304Latest()),
                new ModelRow(DeviceCtrl.NP_502, 0, () => new CamCtrlNP502()),
                new ModelRow(DeviceCtrl.NP_502, 700, () => new CamCtrlNP502v7()),

                new ModelRow(DeviceCtrl.SP_302, 0, () => new CamCtrlSP302()),
                new ModelRow(DeviceCtrl.SP_302, 180, () => new CamCtrlSP302v18()),
                new ModelRow(DeviceCtrl.SP_302, 200, () => new CamCtrlSP302v20()),
                new ModelRow(DeviceCtrl.SP_304, 0, () => new CamCtrlSP304()),
                new ModelRow(DeviceCtrl.SP_304, 180, () => new CamCtrlSP304v18()),
                new ModelRow(DeviceCtrl.SP_304, 200, () => new CamCtrlSP304v20()),
                new ModelRow(DeviceCtrl.SP_305, 0, () => new CamCtrlSP305()),
                new ModelRow(DeviceCtrl.SP_305, 180, () => new CamCtrlSP305v18()),
                new ModelRow(DeviceCtrl.SP_305, 200, () => new CamCtrlSP305v20()),
                new ModelRow(DeviceCtrl.SP_306, 0, () => new CamCtrlSP306()),
                new ModelRow(DeviceCtrl.SP_306, 180, () => new CamCtrlSP306v18()),
                new ModelRow(DeviceCtrl.SP_306, 200, () => new CamCtrlSP306v20()),
                new ModelRow(DeviceCtrl.TW_310, 0, () => new CamCtrlTW310()),
                new ModelRow(DeviceCtrl.SF_332, 0, () => new CamCtrlSF332()),
                new ModelRow(DeviceCtrl.SF_332, 180, () => new CamCtrlSF332v18()),
                new ModelRow(DeviceCtrl.SF_332, 200, () => new CamCtrlSF332v20()),
                new ModelRow(DeviceCtrl.SF_334, 0, () => new CamCtrlSF334()),
                new ModelRow(DeviceCtrl.SF_334, 180, () => new CamCtrlSF334v18()),
                new ModelRow(DeviceCtrl.SF_334, 200, () => new CamCtrlSF334v20()),
                new ModelRow(DeviceCtrl.SF_335, 0, () => new CamCtrlSF335()),
                new ModelRow(DeviceCtrl.SF_335, 180, () => new CamCtrlSF335v18()),
                new ModelRow(DeviceCtrl.SF_335, 200, () => new CamCtrlSF335v20()),
                new ModelRow(DeviceCtrl.SF_336, 0, () => new CamCtrlSF336()),
                new ModelRow(DeviceCtrl.SF_342, 0, () => new CamCtrlSF342()),
                new ModelRow(DeviceCtrl.SF_346, 0, () => new CamCtrlSF346()),
                new ModelRow(DeviceCtrl.SP_102, 0, () => new CamCtrlSP102()),
                new ModelRow(DeviceCtrl.SP_105, 0, () => new CamCtrlSP105()),
                new ModelRow(DeviceCtrl.SW_352, 0, () => new CamCtrlSW352()),
                new ModelRow(DeviceCtrl.SW_395, 0, () => new CamCtrlSW395()),
                new ModelRow(DeviceCtrl.SC_385, 0, () => new CamCtrlSC385()),
                new ModelRow(DeviceCtrl.SC_384, 0, () => new CamCtrlSC384()),
                new ModelRow(DeviceCtrl.SC_384, 180, () => new CamCtrlSC384v18()),
                new ModelRow(DeviceCtrl.SC_384, 420, () => new CamCtrlSC384v42()),
                new ModelRow(DeviceCtrl.SW_175, 0, () => new CamCtrlSW175()),
                new ModelRow(DeviceCtrl.SW_175, 420, () => new CamCtrlSW175v42()),
                new ModelRow(DeviceCtrl.ST_162, 0, () => new CamCtrlST162()),
                new ModelRow(DeviceCtrl.ST_165, 0, () => new CamCtrlST165()),
                new ModelRow(DeviceCtrl.SW_174W, 0, () => new CamCtrlSW174W()),
                new ModelRow(DeviceCtrl.SW_172, 0, () => new CamCtrlSW172()),
                new ModelRow(DeviceCtrl.VT_164, 0, () => new CamCtrlVT164()),
                new ModelRow(DeviceCtrl.VT_164W, 0, () => new CamCtrlVT164W()),
                new ModelRow(DeviceCtrl.SW_355, 0, () => new CameraControlBase355()),
                new ModelRow(DeviceCtrl.SW_316, 0, () => new CameraControlModel95()),
                new ModelRow(DeviceCtrl.SW_316L, 0, () => new CameraControlModel94()),
                new ModelRow(DeviceCtrl.SW_314, 0, () => new CamCtrlSW314()),
                new ModelRow(DeviceCtrl.SW_396, 0, () => new CameraControlBase396()),
                new ModelRow(DeviceCtrl.SC_386A, 0, () => new CameraControlModel93()),
                new ModelRow(DeviceCtrl.VP_101, 0, () => new CamCtrlVP101()),
                new ModelRow(DeviceCtrl.VP_104, 0, () => new CamCtrlVP104()),
                new ModelRow(DeviceCtrl.VP_104W, 0, () => new CamCtrlVP104W()),
                new ModelRow(DeviceCtrl.VP_104W, 420, () => new CamCtrlSP104Wv42()),
                new ModelRow(DeviceCtrl.GX_E500, 0, () => new CamCtrlGXE500()),
                new ModelRow(DeviceCtrl.GX_E100, 0, () => new CamCtrlGXE100()),
                new ModelRow(DeviceCtrl.SFV_631L, 0, () => new CamCtrlSFV631L()),
                new ModelRow(DeviceCtrl.SF_132, 0, () => new CamCtrlSF132()),
                new ModelRow(DeviceCtrl.SF_135, 0, () => new CamCtrlSF135()),
                new ModelRow(DeviceCtrl.SW_152, 0, () => new CamCtrlSW152()),
                new ModelRow(DeviceCtrl.SW_155, 0, () => new CamCtrlSW155()),

                new ModelRow(DeviceCtrl.SP_509, 0, () => new CameraControlBase()),
                new ModelRow(DeviceCtrl.SP_509, PropCameraSP509v13.FirstVersion, () => new CameraControlSp509v13()),
                new ModelRow(DeviceCtrl.SP_307, 0, () => new CamCtrlSP307()),
                new ModelRow(DeviceCtrl.SP_508, 0, () => new CamCtrlSP508()),
                new ModelRow(DeviceCtrl.SP_508, 130, () => new CamCtrlSP508v13()),
                new ModelRow(DeviceCtrl.SP_508, 150, () => new CamCtrlSP508v15()),
                new ModelRow(DeviceCtrl.SW_158, 0, () => new CamCtrlSW158()),
                new ModelRow(DeviceCtrl.SW_558, 0, () => new CamCtrlSW558()),
                new ModelRow(DeviceCtrl.SW_558, 130, () => new CamCtrlSW558v13()),
                new ModelRow(DeviceCtrl.SW_558, 150, () => new CamCtrlSW558v15()),
                new ModelRow(DeviceCtrl.SF_548, 0, () => new CamCtrlSF548()),
                new ModelRow(DeviceCtrl.SF_548, 130, () => new CamCtrlSF548v13()),
                new ModelRow(DeviceCtrl.SF_548, 150, () => new CamCtrlSF548v15()),
                new ModelRow(DeviceCtrl.SF_538, 0, () => new CamCtrlSF538()),
                new ModelRow(DeviceCtrl.SF_538, 130, () => new CamCtrlSF538v13()),
                new ModelRow(DeviceCtrl.SF_538, 150, () => new CamCtrlSF538v15()),
                new ModelRow(DeviceCtrl.SF_539, 0, () => new CamCtrlSF539()),
                new ModelRow(DeviceCtrl.SF_539, 130, () => new CamCtrlSF539v13()),
                new ModelRow(DeviceCtrl.SF_539, 150, () => new CamCtrlSF539v15()),
                new ModelRow(DeviceCtrl.SW_559, 0, () => new CamCtrlSW559()),
                new ModelRow(DeviceCtrl.SF_549, 0, () => new CamCtrlSF549()),
                new ModelRow(DeviceCtrl.SW_598, 0, () => new CamCtrlSW598()),
                new ModelRow(DeviceCtrl.SW_598, 150, () => new CamCtrlSW598v15()),
                new ModelRow(DeviceCtrl.SW_458, 0, () => new CameraControlSw458()),
                new ModelRow(DeviceCtrl.SF_448, 0, () => new CameraControlSf448()),
                new ModelRow(DeviceCtrl.SF_438, 0, () => new CameraControlSf438()),

                // The BB cameras (CamCtrlHCMCommon family), each class under its ModelNo.
                new ModelRow((int)DeviceCtrl.eUnitModelID.HCM33x, 0, () => new CamCtrlHCM33x()),
                new ModelRow((int)DeviceCtrl.eUnitModelID.HCM37x, 0, () => new CamCtrlHCM37x()),
                new ModelRow((int)DeviceCtrl.eUnitModelID.HCM38x, 0, () => new CamCtrlHCM38x()),
                new ModelRow((int)DeviceCtrl.eModelNo.MODEL_HCM386, 0, () => new CamCtrlHCM3xx()),
                new ModelRow((int)DeviceCtrl.eModelNo.MODEL_HCM381, 0, () => new CamCtrlHCM381()),
                new ModelRow((int)DeviceCtrl.eDeproCameraModel.C10Axx, 0, () => new CamCtrlC10x()),
                new ModelRow((int)DeviceCtrl.eDeproCameraModel.C11Axx, 0, () => new CamCtrlC11x()),
                new ModelRow((int)DeviceCtrl.eDeproCameraModel.C12Axx, 0, () => new CamCtrlC12x()),
                new ModelRow((int)DeviceCtrl.eDeproCameraModel.C13Axx, 0, () => new CamCtrlC13x()),
                new ModelRow((int)DeviceCtrl.eDeproCameraModel.HCE48AA, 0, () => new CamCtrlHCE48x()),
                new ModelRow(77, 0, () => new CamCtrlC14x()),
                new ModelRow(78, 0, () => new CamCtrlC16x()),
                new ModelRow(79, 0, () => new CamCtrlC21x()),
                new ModelRow(80, 0, () => new CamCtrlC23x()),
                new ModelRow(81, 0, () => new CamCtrlHCS30x()),
                new ModelRow(62, 0, () => new CamCtrlHCM10x()),
                new ModelRow(63, 0, () => new CamCtrlHCM11x()),
                new ModelRow((int)DeviceCtrl.eUnitModelID.HCM51x, 0, () => new CamCtrlHCM51x()),
                new ModelRow((int)DeviceCtrl.eUnitModelID.HCM52x, 0, () => new CamCtrlHCM52x()),
                new ModelRow(70, 0, () => new CamCtrlHCM53x()),
                new ModelRow(71, 0, () => new CamCtrlHCM54x()),
                new ModelRow(72, 0, () => new CamCtrlHCM58x()),
                new ModelRow((int)DeviceCtrl.eModelNo.MODEL_HCM520, 0, () => new CamCtrlHCM5xx()),
                new ModelRow((int)DeviceCtrl.eModelNo.MODEL_HCM580, 0, () => new CamCtrlHCM580()),
                new ModelRow((int)DeviceCtrl.eModelNo.MODEL_HCM581, 0, () => new CamCtrlHCM581()),
                new ModelRow((int)SystemAdmin.ModelCamera.HCE481, 0, () => new CamCtrlHCE481()),
                new ModelRow((int)SystemAdmin.ModelCamera.HCM7xx, 0, () => new CamCtrlHCM7xx()),
                new ModelRow((int)SystemAdmin.ModelCamera.HCE480, 0, () => new CamCtrlHCM701()),
                new ModelRow((int)SystemAdmin.ModelCamera.HCM7xxAvc, 0, () => new CamCtrlHCM705()),
                new ModelRow((int)SystemAdmin.ModelCamera.HCM7xx2Mp, 0, () => new CamCtrlHCM715()),
                new ModelRow((int)SystemAdmin.ModelCamera.HCM7xx2MpAvc, 0, () => new CamCtrlHCM735()),
            };
            // NT304 (12 to 16) and NT314 (17 to 21): the channels and the unit share one class.
            List<ModelRow> table = new List<ModelRow>(rows);
            // The loop bounds are inclusive, and every model number in the range gets two rows: a
            // base row and a VER_LATEST row. Because nModelNo is passed to the constructor by
            // value, the shared loop variable is not captured by the delegates.
            for (int nModelNo = DeviceCtrl.NT_304; nModelNo <= DeviceCtrl.ModelKindNo.Model_NT314; nModelNo++)
            {
                // bNT314 is declared inside the loop body, so each iteration's lambdas capture
                // their own copy. The class choice is fixed per model number even though it is
                // only evaluated later, when Create calls the delegate.
                bool bNT314 = DeviceCtrl.NT_314 <= nModelNo;
                // The base row is chosen for versions below VER_LATEST (200). For example, a
                // number under 200 on a model below NT_314 yields a CamCtrlNT304.
                table.Add(new ModelRow(nModelNo, 0, () => bNT314 ? new CamCtrlNT314() : new CamCtrlNT304()));
                // The VER_LATEST row wins at 200 or above, because Create prefers the higher first
                // version.
                table.Add(new ModelRow(nModelNo, VER_LATEST, () => bNT314 ? new CamCtrlNT314Latest() : new CamCtrlNT304Latest()));
            }
            // The table is copied to a fixed array, and only this array is kept.
            return table.ToArray();
        }

        /// <summary>
        /// The model class for a camera: the row of the model with the highest first version not
        /// above the firmware version; null when the model has no class.
        /// </summary>
        /// <param name="nModelNo">Model number.</param>
        /// <param name="strVersion">Firmware version, e.g. "1.30"; null or empty takes the model's first class.</param>
        public static CamCtrl Create(int nModelNo, string strVersion)
        {
            // Every row's first version is compared against this number. A negative result matches
            // no row, since the lowest first version in the table is 0, and Create then returns
            // null.
            int nVersion = SaCamStdafx2.VersionNumber(strVersion);
            // Stays null when no row has this model number with a first version at or below
            // nVersion.
            ModelRow found = null;
            // A linear scan over the whole table with no early exit, so the best row is found
            // wherever it sits.
            foreach (ModelRow row in s_ModelTable)
            {
                // A row qualifies when its model matches and it has started by this firmware
                // version. Among qualifying rows, only a strictly higher first version replaces
                // the current pick. Example for SP_302 with nVersion 190: the rows at 0 and 180
                // qualify and 200 does not; 180 beats 0, so CamCtrlSP302v18 is built. At 200 or
                // above, CamCtrlSP302v20 wins instead.
                if (row.m_nModelNo == nModelNo && row.m_nFirstVersion <= nVersion
                    && (null == found || found.m_nFirstVersion < row.m_nFirstVersion))
                {
                    // Found keeps the best row so far. Its m_nFirstVersion is the bar that later
                    // rows must beat.
                    found = row;
                }
            }
            // The delegate runs only here, once per call, so nothing is constructed for rows that
            // did not win. Two calls with the same arguments return two separate objects.
            return (null == found) ? null : found.m_Create();
        }
    }
}
