/*
 * Packs a firmware-update result into one int: bits 16–23 hold the part (P762 or P763), bits 8–15
 * the step, and bits 0–7 a detail code whose meaning depends on that step. GetPartByIc supplies
 * the part bits for a chip. CheckCanRetry decides from the step and detail whether an attempt may
 * be repeated, and GetMsgByResult turns the same value into a readable message. Detail codes are
 * reused across steps, so both readers test the step byte before the detail byte.
 */
namespace windows_daltazo_cfu
{
    internal class CfuInfo
    {
        // result
        public const int SUCCESS                    = 0x00;
        /// <summary>
        /// Part values fill the top byte. OR one with a step and a detail to build a result, e.g.
        /// P763 | STEP_CFU | UPDATE_START_ERR = 0x030505.
        /// </summary>
        public const int P762                       = 0x020000;
        public const int P763                       = 0x030000;
        /// <summary>
        /// Step codes fill the middle byte. A result whose middle byte is none of these matches no
        /// step branch in the methods below.
        /// </summary>
        public const int STEP_GET_DEV_INFO          = 0x000100;
        public const int STEP_GET_DEV_TYPE          = 0x000200;
        public const int STEP_UNZIP_FILE            = 0x000300;
        public const int STEP_ADD_IMGS              = 0x000400;
        public const int STEP_CFU                   = 0x000500;

        public const int DEV_INFO_UNSUPPORT_IC      = 0x01;
        public const int DEV_INFO_NO_DEV            = 0x02;
        public const int DEV_INFO_PATH_NULL         = 0x03;

        public const int DEV_TYPE_UNSUPPORT         = 0x01;

        public const int UNZIP_WRONG_SUFFIX         = 0x01;
        public const int UNZIP_NOT_MATCH            = 0x02;
        public const int UNZIP_WRONG_FORMAT         = 0x04;
        public const int UNZIP_INVALID              = 0x05;

        public const int IMG_WRONG                  = 0x01;
        public const int IMG_START_ERR              = 0x02;
        public const int IMG_ADD_ERR                = 0x03;
        public const int IMG_STOP_ERR               = 0x04;
        public const int IMG_NULL_SKIP              = 0x05;

        public const int UPDATE_UNKNOWN_DEV         = 0x01;
        public const int UPDATE_OPEN_FAIL           = 0x02;
        public const int UPDATE_DESCRP_FAIL         = 0x03;
        /// <summary>
        /// CheckCanRetry returns false for this detail, as it does for UPDATE_UNKNOWN_DEV.
        /// </summary>
        public const int UPDATE_NO_NEED             = 0x06;
        public const int UPDATE_CALLBACK_ERR        = 0x04;
        public const int UPDATE_START_ERR           = 0x05;

        /// <summary>
        /// Only these two chips map to a part value; any other part number gives 0. That leaves the
        /// top byte empty, which GetMsgByResult reports with the first-part prefix.
        /// </summary>
        public static int GetPartByIc(DfuApi.IC_PARTNUMBER ic)
        {
            if (ic == DfuApi.IC_PARTNUMBER.PARTNUMBER_8762E)
            {
                return P762;
            }
            else if (ic == DfuApi.IC_PARTNUMBER.PARTNUMBER_8763E_MOUSE)
            {
                return P763;
            }

            return 0;
        }

        /// <summary>
        /// Ignores the part byte. Returns true for a null path or no device while getting device
        /// info, for every add-images detail, and for four failures during the update. Every other
        /// result, including SUCCESS, returns false.
        /// </summary>
        public static bool CheckCanRetry(int result)
        {
            if ((result & 0x00FF00) == STEP_GET_DEV_INFO)
            {
                if ((result & 0x0000FF) == DEV_INFO_PATH_NULL
                    || (result & 0x0000FF) == DEV_INFO_NO_DEV)
                {
                    return true;
                }
            }

            if ((result & 0x00FF00) == STEP_ADD_IMGS)
            {
                return true;
            }

            if ((result & 0x00FF00) == STEP_CFU)
            {
                // The negated chain is true when the detail is UPDATE_OPEN_FAIL,
                // UPDATE_DESCRP_FAIL or UPDATE_CALLBACK_ERR. Together with the START_ERR test this
                // covers details 2 through 5, so 0x020502 can retry while 0x020506 and 0x020501
                // cannot.
                if (
                    !((result & 0x0000FF) != UPDATE_OPEN_FAIL
                    && (result & 0x0000FF) != UPDATE_DESCRP_FAIL
                    && (result & 0x0000FF) != UPDATE_CALLBACK_ERR)
                    || (result & 0x0000FF) == UPDATE_START_ERR
                    )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Joins a part prefix, a step section and a detail text. Only P763 in the top byte selects
        /// the second-part prefix. An unmatched step keeps the device-info section, and an
        /// unmatched detail keeps "Unknown Err". For example, 0x030505 gives "Second Part **Cfu
        /// Update --Start Update err", and SUCCESS (0) gives the first-part prefix followed by "Get
        /// Device Info --Unknown Err".
        /// </summary>
        public static string GetMsgByResult(int result)
        {
            string str_part = "First Part ** ";
            if ((result & 0xFF0000) == P763)
            {
                str_part = "Second Part **";
            }

            string str_sec = "Get Device Info --";
            string str_postfix = "Unknown Err";

            if ((result & 0x00FF00) == STEP_GET_DEV_INFO)
            {
                if ((result & 0x0000FF) == DEV_INFO_UNSUPPORT_IC)
                {
                    str_postfix = "不支持的 IC";
                }
                else if ((result & 0x0000FF) == DEV_INFO_NO_DEV)
                {
                    str_postfix = "未发现设备";
                }
                else if ((result & 0x0000FF) == DEV_INFO_PATH_NULL)
                {
                    str_postfix = "未知的设备";
                }
            }
            else if ((result & 0x00FF00) == STEP_GET_DEV_TYPE)
            {
                str_sec = "Get Device Type --";
                if ((result & 0x0000FF) == DEV_TYPE_UNSUPPORT)
                {
                    str_postfix = "不支持的设备类型";
                }
            }
            else if ((result & 0x00FF00) == STEP_UNZIP_FILE)
            {
                str_sec = "Parse File --";
                if ((result & 0x0000FF) == UNZIP_WRONG_SUFFIX)
                {
                    str_postfix = "文件后缀错误";
                }
                else if ((result & 0x0000FF) == UNZIP_NOT_MATCH)
                {
                    str_postfix = "文件与设备不匹配";
                }
                else if ((result & 0x0000FF) == UNZIP_WRONG_FORMAT)
                {
                    str_postfix = "文件格式错误";
                }
                else if ((result & 0x0000FF) == UNZIP_INVALID)
                {
                    str_postfix = "无效的文件";
                }
            }
            else if ((result & 0x00FF00) == STEP_ADD_IMGS)
            {
                str_sec = "Add Imgs --";
                if ((result & 0x0000FF) == IMG_WRONG)
                {
                    str_postfix = "文件数量不对";
                }
                else if ((result & 0x0000FF) == IMG_START_ERR)
                {
                    str_postfix = "Start add img err";
                }
                else if ((result & 0x0000FF) == IMG_ADD_ERR)
                {
                    str_postfix = "Add img err";
                }
                else if ((result & 0x0000FF) == IMG_STOP_ERR)
                {
                    str_postfix = "Stop Add img err";
                }
                else if ((result & 0x0000FF) == IMG_NULL_SKIP)
                {
                    str_postfix = "Img NULL, Skip Cfu";
                }
            }
            else if ((result & 0x00FF00) == STEP_CFU)
            {
                str_sec = "Cfu Update --";
                if ((result & 0x0000FF) == UPDATE_UNKNOWN_DEV)
                {
                    str_postfix = "未知的设备 Unkown";
                }
                else if ((result & 0x0000FF) == UPDATE_OPEN_FAIL)
                {
                    str_postfix = "Open end point dev fail";
                }
                else if ((result & 0x0000FF) == UPDATE_DESCRP_FAIL)
                {
                    str_postfix = "Get description fail";
                }
                else if ((result & 0x0000FF) == UPDATE_NO_NEED)
                {
                    str_postfix = "版本相同，无需升级";
                }
                else if ((result & 0x0000FF) == UPDATE_CALLBACK_ERR)
                {
                    str_postfix = "Set callback err";
                }
                else if ((result & 0x0000FF) == UPDATE_START_ERR)
                {
                    str_postfix = "Start Update err";
                }
            }

            return str_part + str_sec + str_postfix;
        }
    }
}
