/*
 * Converts values between Revit's internal units (feet for length) and display units, between
 * degrees and radians, and from millimetres, screen pixels or points to feet. The display-unit
 * conversions share one ratio table: CovertFromAPI multiplies an internal value by the ratio for
 * the target unit, CovertToAPI divides by it, and LengthToStd sends metres through CovertToAPI.
 * Pixel conversion reads the screen's horizontal DPI again on every call.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
namespace MelvoDex.Utility
{
    /// <summary>
    /// 单位转换工具类
    /// </summary>
    public static class UnitHelper
    {
        /// <summary>
        ///角度转弧度
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static double AngleToRadian(double val)
        {
            // Multiplies by pi/180, so 180 degrees gives pi.
            return val * System.Math.PI / 180;
        }

        /// <summary>
        /// 长度单位转换（API内部单位到指定单位）
        /// </summary>
        /// <param name="to"></param>
        /// <param name="value"></param>
        /// <returns></returns>

        public static double CovertFromAPI(DisplayUnitType to, double value)
        {
            // The ratio is target units per internal unit, e.g. 2 feet as metres is 2 × 0.3048 =
            // 0.6096.
            value = value * ImperialDutRatio(to);
            return value;
        }

        /// <summary>
        /// 长度单位转换（指定单位到内部单位）
        /// </summary>
        /// <param name="value">需要转换的值</param>
        /// <param name="from">原单位</param>
        /// <returns></returns>
        public static double CovertToAPI(double value, DisplayUnitType from)
        {
            // The inverse of CovertFromAPI, e.g. 1000 mm / 304.8 ≈ 3.2808 feet.
            value = value / ImperialDutRatio(from);
            return value;
        }

        /// <summary>
        /// 英尺到毫米
        /// </summary>
        /// <param name="val"></param>
        public static double feetToMM(double val)
        {
            // One foot is exactly 304.8 mm.
            return val * 304.8;
        }

        public static float GetDpiX()
        {
            float dpiX;
            float dpiY;
            // A window handle of zero gives a Graphics for the screen, and the using block
            // disposes it once the DPI values are read.
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromHwnd(System.IntPtr.Zero))
            {
                dpiX = graphics.DpiX;
                dpiY = graphics.DpiY;
            }
            return dpiX;
        }

        /// <summary>
        /// Returns how many units of dut make one internal unit; any unit not listed falls to the
        /// default of 1, so converting with it leaves the value unchanged.
        /// </summary>
        public static double ImperialDutRatio(DisplayUnitType dut)
        {
            switch (dut)
            {
                case DisplayUnitType.DUT_METERS:                                //米
                    return 0.3048;
                case DisplayUnitType.DUT_CENTIMETERS:                           //厘米
                    return 30.48;
                case DisplayUnitType.DUT_MILLIMETERS:                           //毫米
                    return 304.8;
                case DisplayUnitType.DUT_DECIMAL_FEET:                          //小数英尺
                    return 1;
                case DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES:                //英尺和分数英寸
                    // Mixed formats use the ratio of their larger unit, so only the numeric value
                    // is scaled.
                    return 1;
                case DisplayUnitType.DUT_FRACTIONAL_INCHES:                     //分数英寸
                    return 12;
                case DisplayUnitType.DUT_DECIMAL_INCHES:                        //小数英寸
                    return 12;
                case DisplayUnitType.DUT_ACRES:                                 //英亩
                    // Area ratios are per square foot; one acre is 43560 square feet.
                    return 1 / 43560.0;
                case DisplayUnitType.DUT_HECTARES:                              //公顷
                    return 9.290304e-06;
                case DisplayUnitType.DUT_METERS_CENTIMETERS:                    //米和厘米
                    return 0.3048;
                case DisplayUnitType.DUT_MEGAPASCALS:                           //兆帕
                    return 3.28084e-06;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// 长度转换成内部单位
        /// </summary>
        /// <param name="meters"></param>
        /// <returns></returns>
        public static double LengthToStd(double meters)
        {
            // Divides by 0.3048, e.g. 3.048 m becomes 10 feet.
            return CovertToAPI(meters, DisplayUnitType.DUT_METERS);
        }

        /// <summary>
        /// 毫米到英尺
        /// </summary>
        /// <param name="val"></param>
        public static double mmToFeet(double val)
        {
            // The reciprocal of 304.8, so 304.8 mm gives 1 foot.
            return val * 0.00328083989501312;
        }

        /// <summary>
        ///像素到英尺
        /// </summary>
        /// <param name="val">Pixel</param>
        /// <returns></returns>
        public static double pixelToFeet(double val)
        {
            float dpi = GetDpiX();
            // Pixels divided by DPI give inches, and dividing by 12 gives feet; at 96 DPI, 1152
            // pixels is 1 foot.
            return val / (dpi * 12);
        }

        /// <summary>
        /// 点到英尺
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static double pointToFeet(double val)
        {
            // A point is 1/72 inch, so one point is 1/864 foot.
            return val * 0.00115740740740741;
        }

        /// <summary>
        ///弧度转角度
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static double RadianToAngle(double val)//弧度转角度
        {
            // Multiplies by 180/pi, so pi gives 180 degrees.
            return val / System.Math.PI * 180;
        }
    }
}
