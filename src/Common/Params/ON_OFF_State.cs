/*
 * Shared switch states exposed through a NormalSingleton instance: a colour-gamut index and three
 * enable flags, starting at 0 and false.
 */
namespace Common.Params
{
    /// <summary>
    /// 开关状态
    /// </summary>
    public class ON_OFF_State
    {
        public static ON_OFF_State Instance
        {
            get { return Nova.SampleFrameWork.Common.NormalSingleton<ON_OFF_State>.Instance; }
        }

        /// <summary>
        /// 色域选择
        /// </summary>
        public int ColorIndex { get; set; }

        public bool IsXbitEN { get; set; }

        public bool Bit18Switch { get; set; }

        public bool IsGrayCoefficientEN { get; set; }
    }
}
