/*
 * Turns each parametric EQ band's settings into a response curve in decibels and places the summed
 * curve on a WPF canvas. The constructor fixes the point count and sample rate and builds the
 * frequency table that every later call samples. CalculateEQPoints reads one band from the shared
 * data and picks shelf or bell biquad coefficients. It evaluates that filter's gain at each table
 * frequency and copies the result into the band's row. DrawEQSum then adds all rows point by point
 * and moves one ellipse per point to the matching x and y, so bands need calculating first for the
 * sum to be current.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Linq;
using System.Numerics;

namespace PRILALIO.Controls.ParametricEQMonoGraph
{
    public class CalculatePoints
    {
        /// <summary>
        /// Indices into the five-element coefficient array: a0, a1 and a2 are the numerator taps,
        /// b1 and b2 the denominator taps, whose leading 1 is implied.
        /// </summary>
        int a0 = 0;
        int a1 = 1;
        int a2 = 2;
        int b1 = 3;
        int b2 = 4;

        double M_PI = 3.14159265358979323846;
        double M_PI_4 = 3.14159265358979323846 / 4;
        double M_SQRT2 = 1.41421356237309504880;

        double SampleRate;
        /// <summary>
        /// Static, so every instance shares it and each constructor call resets it.
        /// </summary>
        static int curve_points;

        /// <summary>
        /// Scratch buffer reused by vCalculateCurve and overwritten on each call, so a caller must
        /// copy it out before the next band is computed.
        /// </summary>
        float[] psdBoost;
        /// <summary>
        /// Frequency in Hz of each curve point, built once in the constructor.
        /// </summary>
        public double[] pdFreq;

        public CalculatePoints(int numPoints, double inSampleRate) 
        {
            
            curve_points = numPoints;
            SampleRate = inSampleRate;

            // Both arrays get one slot more than the point count; neither the curve loop nor the
            // table loop writes the last slot, so it stays 0.
            psdBoost = new float[curve_points + 1];
            pdFreq = new double[curve_points + 1];
            // Building the table here means pdFreq is filled before any curve is calculated.
            vBuildFrequencyTable();
        }

        public int getNumCurvePoints()
        {
            return curve_points;
        }

        public void CalculateEQPoints(int EQNumber, ParametricEQGraphUCData Data)
        {
            bool assym = true, shelfType = true;
            float newSlope;

            float m_fFreq = (float)Data.EQControls[EQNumber].Frequency;
            float m_fGain = (float)Data.EQControls[EQNumber].BoostCut;
            float m_fWidth = (float)Data.EQControls[EQNumber].Width;
            bool m_bBypass = Data.EQControls[EQNumber].Bypass;
            // BypassAll overrides the band's own switch, and bypass makes the coefficient builders
            // return a flat 0 dB filter.
            if (Data.BypassAll == true)
            {
                m_bBypass = true;
            }
            
            ParametricEQControls.EQSlopeEnum m_nSlope = Data.EQControls[EQNumber].Slope;
            // Unknown slope values fall back to 6 dB/oct.
            switch (m_nSlope)
            {
                case ParametricEQControls.EQSlopeEnum._6_dB_Oct: newSlope = 6f; break;
                case ParametricEQControls.EQSlopeEnum._9_dB_Oct: newSlope = 9f; break;
                case ParametricEQControls.EQSlopeEnum._12_dB_Oct: newSlope = 12f; break;
                case ParametricEQControls.EQSlopeEnum._15_dB_Oct: newSlope = 15f; break;
                default: newSlope = 6f; break;
            }

            ParametricEQControls.EQFilterTypeEnum _type = Data.EQControls[EQNumber].Type;
            // For shelves, assym marks a high shelf: it is passed as the last argument of
            // vCalculateCurve, while the m_bAssym argument is always false here.
            switch (_type)
            {
                case ParametricEQControls.EQFilterTypeEnum.Bell: { shelfType = false; assym = false; break; }
                case ParametricEQControls.EQFilterTypeEnum.LowShelf: { shelfType = true; assym = false; break; }
                case ParametricEQControls.EQFilterTypeEnum.HighShelf: { shelfType = true; assym = true; break; }
                default: { shelfType = false; assym = false; break; }
            }

            float[] psd = this.vCalculateCurve(m_fFreq, m_fGain, newSlope, m_fWidth, false, m_bBypass, shelfType, assym);
            // The whole buffer, extra final slot included, is copied, so each band's EQPoints row
            // must hold at least curve_points + 1 values or CopyTo throws.
            psd.CopyTo(Data.EQPoints[EQNumber], 0);
        }

        public void DrawEQSum(ParametricEQGraphUCData Data)
        {
            if (Data != null)
            {
                double[] pdFreq = this.pdFreq;
                double tXPos = 0, tYPos = 0, Yaxis1 = 0;

                ObservableCollection<GraphXAxis> currentGraphXAxises = GlobalVar.GraphXAxises;

                // sum the gain values from the EQ array and find the plot point
                float[] sum = new float[Data.CurvePoints];
                // Adding decibel values per point gives the cascade's total gain, since the bands'
                // linear gains multiply.
                for (int i = 0; i < Data.EQPoints.Count(); i++)
                {
                    for (int j = 0; j < Data.CurvePoints; j++)
                    {
                        sum[j] += Data.EQPoints[i][j];
                    }
                }

                // set the position of the EQ plot endPoints
                for (int i = 0; i < this.getNumCurvePoints(); i++)
                {
                    try
                    {
                        // A null from the cast, or an index past the end of Data.Sum or sum,
                        // throws, and the catch ends the loop, leaving later ellipses where they
                        // were.
                        Ellipse ep = Data.Sum[i] as Ellipse;
                        // set the Top-Left points of the end point
                        // first the x positions on the graph converted from the frequency
                        foreach (GraphXAxis itemaxis in currentGraphXAxises)
                        {
                            // On a frequency shared by two segments, the later segment in the
                            // collection wins; if none matches, tXPos keeps the previous point's
                            // value, starting at 0.
                            if ((double.Parse(pdFreq[i].ToString()) >= itemaxis.Frequency1) && (double.Parse(pdFreq[i].ToString()) <= itemaxis.Frequency2))
                            {
                                // y = y0 + a(x - x0) / (x1 - x0)
                                tXPos = itemaxis.Xaxis1 + (itemaxis.Delta) * (double.Parse(pdFreq[i].ToString()) - itemaxis.Frequency1) / (itemaxis.Frequency2 - itemaxis.Frequency1);
                            }
                        }
                        // Shifts left by 5 pixels and rounds to a whole pixel.
                        tXPos = Math.Round(tXPos - 5, 0);
                        tXPos = (int)tXPos;

                        Canvas.SetLeft(ep, tXPos);

                        double totalY = sum[i];

                        Yaxis1 = 0;

                        // Both branches equal 20 - totalY, so 0 dB sits 20 units down.
                        if (totalY >= 0)
                        {
                            Yaxis1 = 20 - totalY;
                        }
                        else
                        {
                            Yaxis1 = 20 + (totalY * -1);
                        }

                        // Ten pixels per dB, shifted up 5: 0 dB gives 195, +20 dB gives -5 and -20
                        // dB gives 395.
                        Yaxis1 = Math.Round((Yaxis1 * 10) - 5, 0);
                        tYPos = (int)Yaxis1;

                        Canvas.SetTop(ep, tYPos);
                    }
                    catch
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// m_bAssym only changes bell width and high_Shelf only changes shelves.
        /// </summary>
        private float[] vCalculateCurve(float m_fFreq, float m_fGain, float m_nSlope, float m_fWidth, bool m_bAssym, bool m_bBypass, bool shelfType, bool high_Shelf)
        {
            float[] sCoeffs = new float[5];

            if (shelfType)
            {
                this.vShelfCoeffs(m_fFreq, m_fGain, m_nSlope, m_bBypass, high_Shelf, sCoeffs);
            }
            else
            {
                this.vBellCoeffs(m_fFreq, m_fGain, m_fWidth, m_bAssym, m_bBypass, sCoeffs);
            }

            // Fills points from the top index down to 0; the inner loop runs once, so each point
            // holds one band's gain.
            for (int i = curve_points - 1; i >= 0; i--)
            {
                psdBoost[i] = 0;
                for (int j = 0; j < 1; j++)
                {
                    psdBoost[i] += this.fCalculateBoost(pdFreq[i], sCoeffs);
                }
            }

            return psdBoost;
        }

        private void vBuildFrequencyTable()
        {
            // Nine bands with 1-2-5 spacing per decade, each getting curve_points / 9 linearly
            // spaced points.
            double[] pdFreql = { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000 };
            double[] pdFreqh = { 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
            double[] pdDeltaX = new double[9];

            int i;
            for (i = 0; i < 9; i++)
            {
                pdDeltaX[i] = pdFreqh[i] - pdFreql[i];
            }

            int count = 0;
            for (i = 0; i < 9; i++)
            {
                for (int j = 0; j < (curve_points / 9); j++)
                {
                    // With 91 points, 91 / 9 = 10 points per band over (91 - 1) / 9 = 10 steps,
                    // both integer divisions, so the first band gets 20, 23, ..., 47 Hz and the
                    // next starts at 50.
                    double freq = pdFreql[i] + (j * pdDeltaX[i]) / ((curve_points - 1) / 9);
                    pdFreq[count] = freq;
                    count++;
                }
            }
            // The points left over after the nine bands, the last one for 91 points, sit at the
            // top frequency.
            while (count < curve_points)
                pdFreq[count++] = pdFreqh[8];
        }

        /// <summary>
        /// Evaluates (a0 + a1 e^-jw + a2 e^-2jw) / (1 + b1 e^-jw + b2 e^-2jw) at w = 2 pi f /
        /// SampleRate and returns 20 log10 of its magnitude; the set {1, 0, 0, 0, 0} gives 1 / 1,
        /// so 0 dB.
        /// </summary>
        private float fCalculateBoost(double dFreq, float[] fCoefficients)
        {
            double a = 2 * M_PI * dFreq / SampleRate;

            double cs_1 = Math.Cos(a);
            double sn_1 = Math.Sin(a);
            double cs_2 = Math.Cos(2 * a);
            double sn_2 = Math.Sin(2 * a);

            double imag = -(fCoefficients[a1] * sn_1) - fCoefficients[a2] * sn_2;
            double real = fCoefficients[a0] + fCoefficients[a1] * cs_1 + fCoefficients[a2] * cs_2;

            Complex nume = new Complex(real, imag);

            imag = -(fCoefficients[b1] * sn_1) - fCoefficients[b2] * sn_2;
            real = 1 + fCoefficients[b1] * cs_1 + fCoefficients[b2] * cs_2;

            Complex deno = new Complex(real, imag);

            Complex answer = Complex.Divide(nume, deno);

            return (float)(20 * Math.Log10(Complex.Abs(answer)));
        }

        /// <summary>
        /// Builds normalised biquad coefficients for a shelf whose steepness follows m_nSlope.
        /// </summary>
        private void vShelfCoeffs(float m_fFreq, float m_fGain, float m_nSlope, bool m_bBypass, bool high_Shelf, float[] psCoeffs)
        {
            int slofact = 8;

            float A, S, beta1, beta2, a_, b_, c_, d_, c1, d1, e_, f_, g_, beta, n, out_a, out_b;
            float m = m_fGain;

            // Bypass, or a gain in (-0.2, 0.2] dB, yields the identity set {1, 0, 0, 0, 0} and so
            // 0 dB at every point.
            if (m_bBypass || (m > -0.2f && m <= 0.2f))
            {
                psCoeffs[0] = 1;
                psCoeffs[1] = 0;
                psCoeffs[2] = 0;
                psCoeffs[3] = 0;
                psCoeffs[4] = 0;
                return;
            }

            // Linear amplitude of the gain: 6 dB gives about 1.995, which lies between 0.5 and 2,
            // so S = sqrt(A), about 1.41.
            A = (float)(Math.Pow(10, m / 20));

            if ((A < 2) && (A > 0.5))
            {
                S = (float)Math.Sqrt(A);
            }
            else if (A > 1)
            {
                S = (float)(A / M_SQRT2);
            }
            else
            {
                S = (float)(A * M_SQRT2);
            }

            float B = A * A;
            float C = S * S;

            // N is 8 divided by the slope: 6, 9, 12 and 15 dB/oct give 1.333, 0.889, 0.667 and
            // 0.533.
            float N = slofact / (float)m_nSlope;
            float bet = 2 * (N * N) - 1;

            // Solves a_ x^2 + b_ x + c_ = 0, trying the minus root first and using the plus root
            // when that is negative; a negative discriminant makes Math.Sqrt return NaN, which
            // carries into every coefficient.
            a_ = C - B;
            b_ = 2 * bet * (C - A);
            c_ = C - 1;
            c1 = 2 * a_;
            d_ = (b_ * b_) - (4 * a_ * c_);
            d1 = (float)Math.Sqrt((double)d_);

            float x = (-b_ - d1) / c1;

            if (x < 0)
            {
                x = (-b_ + d1) / c1;
            }

            S = (float)Math.Sqrt((double)x); //nasty hack	not sure why it works

            // Now compute the Beta value we need

            beta1 = (float)Math.Sqrt((double)A) * S;
            // Numerator section from beta1 = sqrt(A) * S: d_ and c1 are 1 + beta1^2 plus or minus
            // 2N beta1, and n is the middle term -2(1 - beta1^2).
            beta2 = beta1 * beta1;
            c_ = 1 + beta2;
            e_ = 2 * N * beta1;
            d_ = c_ + e_;
            n = -2 * (1 - beta2);
            c1 = c_ - e_;

            // Denominator section built the same way from S into a_, b_ and d1.
            beta2 = S * S;
            c_ = 1 + beta2;
            e_ = 2 * N * S;
            a_ = c_ + e_;
            b_ = -2 * (1 - beta2);
            d1 = c_ - e_;

            // Negating the middle terms of both sections mirrors the shelf into a high shelf.
            if (high_Shelf)
            {
                n = -n;
                b_ = -b_;
            }

            // At f = SampleRate / 4 the angle is 0, so beta is 0 and the coefficients reduce to
            // d_, n, c1 over a_, b_, d1.
            beta = (float)Math.Tan(0.5 * (2 * M_PI * m_fFreq / SampleRate) - M_PI_4);

            f_ = beta * beta;
            g_ = beta * n;

            psCoeffs[0] = d_ + g_ + (f_ * c1);
            psCoeffs[1] = 2 * beta * (d_ + c1) + (1 + f_) * n;
            psCoeffs[2] = (f_ * d_) + g_ + c1;

            e_ = beta * b_;
            out_a = a_ + e_ + (f_ * d1);
            psCoeffs[3] = 2 * beta * (a_ + d1) + (1 + f_) * b_;
            psCoeffs[4] = (f_ * a_) + e_ + d1;

            // Dividing all five by the leading denominator term leaves it at 1, matching the
            // implied 1 in fCalculateBoost.
            out_b = 1 / out_a;
            psCoeffs[0] *= out_b;
            psCoeffs[1] *= out_b;
            psCoeffs[2] *= out_b;
            psCoeffs[3] *= out_b;
            psCoeffs[4] *= out_b;
        }

        /// <summary>
        /// Builds normalised bell coefficients centred on m_fFreq; the slope setting plays no part.
        /// </summary>
        private void vBellCoeffs(float m_fFreq, float m_fGain, float m_fWidth, bool m_bAssym, bool m_bBypass, float[] psCoeffs)
        {
            float _C = 0.5f;
            float _range = 3.4f;

            float A, omega, norm_width, width, alpha;
            float m = m_fGain;

            if (m_bBypass || (m > -0.2f && m <= 0.2f))
            {
                psCoeffs[0] = 1;
                psCoeffs[1] = 0;
                psCoeffs[2] = 0;
                psCoeffs[3] = 0;
                psCoeffs[4] = 0;
                return;
            }

            width = m_fWidth;

            // Cuts deeper than -20 dB start from a quarter of the width and also take the boost
            // branch below.
            if (m < -20)
            {
                width = width / 4;
            }

            // A is 10^(m/40), the square root of the linear gain.
            A = (float)Math.Sqrt(Math.Pow(10, m / 20));
            omega = (float)(2 * M_PI * m_fFreq / SampleRate);

            // Scaling by A for boosts and 1/A for cuts gives +12 and -12 dB the same factor,
            // (1.995 + 0.5) / 3.4, about 0.734, so matching boost and cut get equal width.
            if ((A > 1) || m_bAssym || m < -20)
            {
                width = width * (((A) + _C) / _range);
            }
            else
            {
                width = width * (((1 / A) + _C) / _range);
            }

            float work;
            // At 0 Hz the numerator and denominator sums both equal (2 - 2cos omega) / work, so
            // the bell returns to 0 dB far below its centre; the shared -2cos omega term makes b1
            // equal a1.
            norm_width = width * omega;
            work = 1 + (norm_width / A);
            psCoeffs[0] = (float)((1 + (norm_width * A)) / work);
            psCoeffs[1] = (float)(-2 * Math.Cos(omega)) / work;
            psCoeffs[2] = (float)((1 - norm_width * A) / work);
            psCoeffs[3] = psCoeffs[1];
            psCoeffs[4] = (float)((1 - (norm_width / A)) / work);
        }
    }
}
