/*
 * Builds the gamut-mapping matrix from a target gamut to an LED gamut. Each gamut's xy primaries
 * and white point become an RGB-to-XYZ matrix. The LED matrix is inverted and multiplied by the
 * target matrix, and the nine entries are scaled to fixed point where 1.0 is 1024. Every matrix is
 * a flat row-major double[9], indexed as row*3+column.
 */
using System;
using Common.ImageQuality.CommonData;

namespace Common.ImageQuality.IC
{
    /// <summary>
    /// 色域管理系数
    /// </summary>
    public static class ColorManagerCoefConvert
    {
        /// <summary>
        /// 定点系数的1.0
        /// </summary>
        private const int FixedOne = 1024;

        /// <summary>
        /// LED色域映射到目标色域的定点3x3矩阵：目标色域的RGB经XYZ换算为LED的驱动RGB，
        /// 即 M = LED(RGB→XYZ)^-1 × 目标(RGB→XYZ)，按行排列
        /// </summary>
        /// <returns>Item1：定点系数（1.0为1024），Item2：浮点矩阵</returns>
        public static Tuple<int[], double[]> GetICCMatrixCoef(ColorGamutInfo info)
        {
            // The order matters. Two identical gamuts give the identity matrix, which is 1024 on
            // the diagonal and 0 elsewhere.
            double[] matrix = Multiply(Invert(RgbToXyz(info.LEDColorGamnut)), RgbToXyz(info.TargetColorGamnut));
            int[] coef = new int[9];
            for (int i = 0; i < 9; i++)
            {
                // Rounds to nearest with midpoints to even: 0.95 becomes 972.8, which rounds to
                // 973.
                coef[i] = (int)Math.Round(matrix[i] * FixedOne);
            }
            return new Tuple<int[], double[]>(coef, matrix);
        }

        /// <summary>
        /// 由三基色和白点的xy坐标求RGB到XYZ的矩阵（白点Y为1）
        /// </summary>
        private static double[] RgbToXyz(ColorGamut gamut)
        {
            // Each column holds one primary's XYZ with Y normalised to 1: X = x/y and Z =
            // (1-x-y)/y.
            double[] primaries = new double[]
            {
                gamut.RedX / gamut.RedY, gamut.GreenX / gamut.GreenY, gamut.BlueX / gamut.BlueY,
                1, 1, 1,
                (1 - gamut.RedX - gamut.RedY) / gamut.RedY, (1 - gamut.GreenX - gamut.GreenY) / gamut.GreenY, (1 - gamut.BlueX - gamut.BlueY) / gamut.BlueY
            };
            double[] white = new double[] { gamut.WhiteX / gamut.WhiteY, 1, (1 - gamut.WhiteX - gamut.WhiteY) / gamut.WhiteY };
            double[] inverse = Invert(primaries);
            double[] result = new double[9];
            for (int column = 0; column < 3; column++)
            {
                // Multiplying this row of the inverse by the white vector gives this primary's
                // scale, chosen so the scaled primaries add up to the white point.
                double scale = inverse[column * 3] * white[0] + inverse[column * 3 + 1] * white[1] + inverse[column * 3 + 2] * white[2];
                for (int row = 0; row < 3; row++)
                {
                    result[row * 3 + column] = primaries[row * 3 + column] * scale;
                }
            }
            return result;
        }

        private static double[] Multiply(double[] a, double[] b)
        {
            double[] result = new double[9];
            for (int row = 0; row < 3; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        result[row * 3 + column] += a[row * 3 + k] * b[k * 3 + column];
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 3x3矩阵求逆（伴随矩阵除以行列式）
        /// </summary>
        private static double[] Invert(double[] m)
        {
            double[] result = new double[9];
            for (int row = 0; row < 3; row++)
            {
                for (int column = 0; column < 3; column++)
                {
                    // Row and column are swapped when picking cofactor indices, so the result is
                    // the adjugate (transposed cofactors) directly; the cyclic indices handle the
                    // signs.
                    int r1 = (column + 1) % 3, r2 = (column + 2) % 3, c1 = (row + 1) % 3, c2 = (row + 2) % 3;
                    result[row * 3 + column] = m[r1 * 3 + c1] * m[r2 * 3 + c2] - m[r1 * 3 + c2] * m[r2 * 3 + c1];
                }
            }
            // Expands along m's first row against the adjugate's first column. A zero determinant,
            // which comes from collinear primaries, gives infinities or NaN.
            double determinant = m[0] * result[0] + m[1] * result[3] + m[2] * result[6];
            for (int i = 0; i < 9; i++)
            {
                result[i] /= determinant;
            }
            return result;
        }
    }
}
