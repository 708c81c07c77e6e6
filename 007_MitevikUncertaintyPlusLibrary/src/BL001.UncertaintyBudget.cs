/*
 * Builds a pressure transmitter uncertainty budget. Fun_PD and Fun_sens supply divisors and
 * sensitivities. Fun_PT_Unc turns range, environment and calibration inputs into per-term
 * uncertainties and combines them. The two Update methods format the results into input and output
 * tables. Fun_PT_Unc works in inputs scaled by 1e-5 and scales the combined figures back by
 * 100000, while its m_unc out array stays scaled. The Fun_PD divisors, Fun_sens coefficients and
 * m_unc must come from the same signal and type, because their count (nine, eight, seven or six)
 * and order depend on them.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Mitevik.Pelrevo.Calculation;
using Mitevik.Pelrevo.Calculation.Impl;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

namespace Mitevik.UncertaintyPlus.Library { 
public partial class BL001 : UncertaintyCalculation
{
    /// <summary>
    /// Rebuilds InputTables as one budget table. Each row holds the symbol, description, value,
    /// distribution, divisor, standard value, a sensitivity of 1 and the contribution, and the
    /// terms are followed by a blank row and a total row.
    /// </summary>
    private void UpdateInputTables()
    {
        // if this is user defined then blat the tables we don't need a listing
        if (GetOptionGroup("Uncertainty").GetOption("User").BoolValue)
        {
            this.InputTables = null;
            return;
        }

        Enum unit = pressureUnit.Units;
        string theUnit = string.Format(" {0}", EnumHelper.GetDescription(unit));

		System.Data.DataTable table = CommonFunctions.CreateInputTableAndColumns();

        // The Normal rows below show this span value from AlteredRow as their divisor, so their
        // standard value and contribution are the term divided by it.
        double PhySpan = AlteredRow()[11];
        double[] Uncertainty = CalculateOutputs();

        // The budget terms (from index 3) come back in bar and are converted in place, so every
        // later index reads the display unit.
        for (int i = 0; i < Uncertainty.Length; i++)
        {
            Uncertainty[i] = new UTPressureU().Convert(Uncertainty[i], PressureUUnits.bar, (PressureUUnits)unit);
        }
        System.Data.DataRow row = table.NewRow();
        row[0] = "U(ac)";
        row[1] = "Reference sensor accuracy";
        row[2] = Uncertainty[3].ToString() + theUnit;
        row[3] = "Normal";
        row[4] = PhySpan;
        row[5] = (Uncertainty[3] / PhySpan).ToString() + theUnit;
        row[6] = 1;
        row[7] = (Uncertainty[3] / PhySpan).ToString() + theUnit;
        table.Rows.Add(row);

        row = table.NewRow();
        row[0] = "U(d)";
        row[1] = "Drift";
        row[2] = Uncertainty[4].ToString() + theUnit;
        row[3] = "Normal";
        row[4] = PhySpan;
        row[5] = (Uncertainty[4] / PhySpan).ToString() + theUnit;
        row[6] = 1;
        row[7] = (Uncertainty[4] / PhySpan).ToString() + theUnit;
        table.Rows.Add(row);

        row = table.NewRow();
        row[0] = "U(ps)";
        row[1] = "Power supply effect";
        row[2] = Uncertainty[5].ToString() + theUnit;
        row[3] = "Normal";
        row[4] = PhySpan;
        row[5] = (Uncertainty[5] / PhySpan).ToString() + theUnit;
        row[6] = 1;
        row[7] = (Uncertainty[5] / PhySpan).ToString() + theUnit;
        table.Rows.Add(row);

		row = table.NewRow();
		row[0] = "U(temp)";
		row[1] = "Ambient temperature effect";
		row[2] = Uncertainty[6].ToString() + theUnit;
		row[3] = "Normal";
		row[4] = PhySpan;
		row[5] = (Uncertainty[6] / PhySpan).ToString() + theUnit;
		row[6] = 1;
        row[7] = (Uncertainty[6] / PhySpan).ToString() + theUnit;
        table.Rows.Add(row);

        // If gauge pressure then include the U(amb) uncertainty
        if (gaugeOption.BoolValue && !IsExcluded(GetInput("Upambient")))
        {
            // This row is added only for gauge with the ambient input not excluded, and it reads
            // index 11; for example, 0.0173 divided by √3 gives about 0.01.
            row = table.NewRow();
            row[0] = "U(amb)";
            row[1] = "Ambient pressure uncertainty";
            row[2] = Uncertainty[11].ToString() + theUnit;
            row[5] = (Uncertainty[11] / Math.Sqrt(3)).ToString() + theUnit;
            row[3] = "Rectangular";
            row[4] = "√3";
            row[6] = 1;
            row[7] = (Uncertainty[11] / Math.Sqrt(3)).ToString() + theUnit;
            table.Rows.Add(row);
        }

        row = table.NewRow();
        row[0] = "U(cal)";
        row[1] = "Transmitter calibration uncertainty";
        row[2] = Uncertainty[7].ToString() + theUnit;
        row[3] = "Normal";
        row[4] = 2;
        // The calibration reference term uses a divisor of 2, so a value of 0.4 shows 0.2 in both
        // the standard and contribution columns.
        row[5] = (Uncertainty[7] / 2).ToString() + theUnit;
        row[6] = 1;
        row[7] = (Uncertainty[7] / 2).ToString() + theUnit;
        table.Rows.Add(row);

        row = table.NewRow();
        row[0] = "U(tol)";
        row[1] = "Transmitter calibration tolerance";
		row[2] = Uncertainty[8].ToString() + theUnit;
		row[3] = "Rectangular";
		row[4] = "√3";
		row[5] = (Uncertainty[8] / Math.Sqrt(3)).ToString() + theUnit;
		row[6] = 1;
        row[7] = (Uncertainty[8] / Math.Sqrt(3)).ToString() + theUnit;
        table.Rows.Add(row);

        // The resistor and ADC terms, at indices 9 and 10, appear only when the analogue option is
        // set.
        if (analogueOption.BoolValue)
        {
            row = table.NewRow();
            row[0] = "U(res)";
            row[1] = "Detector resistor tolerance";
            row[2] = Uncertainty[9].ToString() + theUnit;
            row[3] = "Rectangular";
            row[4] = "√3";
            row[5] = (Uncertainty[9] / Math.Sqrt(3)).ToString() + theUnit;
            row[6] = 1;
            row[7] = (Uncertainty[9] / Math.Sqrt(3)).ToString() + theUnit;
            table.Rows.Add(row);

            row = table.NewRow();
            row[0] = "U(adc)";
            row[1] = "ADC resolution";
            row[2] = Uncertainty[10].ToString() + theUnit;
            row[3] = "Rectangular";
            row[4] = "√3";
            row[5] = (Uncertainty[10] / Math.Sqrt(3)).ToString() + theUnit;
            row[6] = 1;
            row[7] = (Uncertainty[10] / Math.Sqrt(3)).ToString() + theUnit;
            table.Rows.Add(row);
        }

        // This empty row separates the terms from the total.
        row = table.NewRow();
        table.Rows.Add(row);

        row = table.NewRow();
        row[6] = "√Σ(ci·ui)²";
        // Squaring and then taking the root gives the magnitude of the StdAbsUnc output in the
        // display unit, so -0.3 shows as 0.3.
        row[7] = (Math.Sqrt(Math.Pow(GetOutput("StdAbsUnc").OutputUnit[unit], 2))).ToString() + theUnit;
        table.Rows.Add(row);

		this.InputTables = new List<Mitevik.Pelrevo.Calculation.UncertaintyTable>()
		{
			new UncertaintyTable { Table = table }
		};
	}

	/// <summary>
	/// Fills one summary row from outputs converted to the display unit. The relative expanded
	/// value is always reported in per cent, and the coverage factor comes straight from kfactor's
	/// input.
	/// </summary>
	private void UpdateOutputTable()
	{
        Enum unit = pressureUnit.Units;
        string theUnit = EnumHelper.GetDescription(unit);

        System.Data.DataTable table = CommonFunctions.CreateOutputTableAndColumns();

		System.Data.DataRow row = table.NewRow();

		row[0] = "U(p)";
		row[1] = BL001.CalcTitle;
		row[2] = string.Format("{0} {1}", GetOutput(BL001.CalcTitle).OutputUnit[unit], theUnit);
		row[3] = string.Format("{0} {1}", GetOutput("StdAbsUnc").OutputUnit[unit], theUnit);
		row[4] = "Normal";
		row[5] = (double)kfactor.InputUnit;
		row[6] = string.Format("{0} {1}", GetOutput("ExpAbsUnc").OutputUnit[unit], theUnit);
		row[7] = GetOutput("ExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";

		table.Rows.Add(row);

		OutputTable = table;
	}

	/// <summary>
	/// Returns one coefficient of 1 per divisor, so the result always matches PD_Div in length, and
	/// an empty array gives an empty result.
	/// </summary>
	public static double[] Fun_sens(double[] PD_Div)
	{
		List<double> C = new List<double>();

		for (int i = 0; i < PD_Div.Length; i++)
		{
			C.Add(1);
		}

		return C.ToArray();
	}

	/// <summary>
	/// Builds divisors in the order Fun_PT_Unc builds m_unc: the first four use conf, the fifth
	/// uses 2 and the rest use √3. Signal 1 with type 0 gives nine, signal 1 with type 1 gives
	/// eight and signal 0 with type 0 gives seven. Any other pair falls through to six.
	/// </summary>
	public static double[] Fun_PD(double conf, int signal, int type)
	{
		if (signal == 1 & type == 0) //4-20mA Gauge
		{
			return new double[] { conf, conf, conf, conf, 2, Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3) };
		}
		else if (signal == 1 & type == 1) //4-20mA Absolute
		{
			return new double[] { conf, conf, conf, conf, 2, Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3) };
		}
		else if (signal == 0 & type == 0) //0-10V Gauge
		{
			return new double[] { conf, conf, conf, conf, 2, Math.Sqrt(3), Math.Sqrt(3) };
		}

		return new double[] { conf, conf, conf, conf, 2, Math.Sqrt(3) }; //0-10V Absolute
	}

	public static double[] Fun_PT_Unc(double P, double P_span, double P_LRV, double P_URL, double Upamb, double deltaT, double deltaV, double cal_int, double Ucalref, double Ucaltol, double Urestol, double Uadcres, double[] PD_Div, double[] c, double[] inuse, double k, int signal, int type, out double[] m_unc)
	{
		// Inputs are scaled by 1e-5, so 500000 becomes 5, and the combined results are scaled back
		// by 100000 at the end. P, span and LRV are also rounded to 10 places to drop
		// floating-point noise.
		P = Math.Round(P * Math.Pow(10, -5), 10);
		P_span = Math.Round(P_span * Math.Pow(10, -5), 10);
		P_LRV = Math.Round(P_LRV * Math.Pow(10, -5), 10);
		P_URL = P_URL * Math.Pow(10, -5);
		Upamb = Upamb * Math.Pow(10, -5);

		double Uac = System.Double.NaN;
		// Comparing at 8 places lets a reading that sits on either range end, within noise, count
		// as in range. Outside the range the accuracy term becomes NaN, which carries through the
		// combination into the results.
		if ((Math.Round(P, 8) < Math.Round(P_LRV, 8)) || (Math.Round(P, 8) > Math.Round((P_span + P_LRV), 8)))
		{
			Uac = System.Double.NaN;
		}
		else if ((P_span + P_LRV) > inuse[0])
		{
			// An upper range value (span plus LRV) above inuse[0] also gives NaN.
			Uac = System.Double.NaN;
		}
		else if ((P_span + P_LRV) > (inuse[0] / inuse[2]))
		{
			// An upper value above inuse[0]/inuse[2] selects inuse[1], and lower values select
			// inuse[3]. For example, with inuse[0]=10 and inuse[2]=5, an upper value of 3 exceeds
			// 2 and picks inuse[1].
			Uac = inuse[1];
		}
		else
		{
			Uac = inuse[3];
		}

		// The chosen figure is a percentage of span, so 0.1 with a span of 5 gives 0.005.
		Uac = Uac / 100 * P_span;

		// This term is a percentage of URL scaled by cal_int/60, so a cal_int of 30 gives half of
		// the inuse[4] figure.
		double Ud = inuse[4] / 100 * P_URL * (cal_int / 60);
		double Uamb = inuse[5] / 100 * P_span * deltaV;
		double Ut50 = inuse[9];
		double Us50 = inuse[10];

		// Spans above inuse[0]/inuse[8] switch both coefficients from inuse[9] and inuse[10] to
		// inuse[6] and inuse[7].
		if (P_span > (inuse[0] / inuse[8]))
		{
			Ut50 = inuse[6];
			Us50 = inuse[7];
		}

		// The term scales linearly with deltaT/28, so a deltaT of 14 halves it.
		double Umt_su = 0.01 * (Ut50 * P_URL + Us50 * P_span) * (deltaT / 28);

		// These two terms scale with the reading P, while the next two scale with the span.
		double Ucalref1 = Ucalref * P;
		double Ucal1 = Ucaltol * P_span;
		double Ures = Urestol * P;
		double Uadc = Uadcres * P_span;

		// The term order here must match Fun_PD's divisor layout for the same signal and type.
		if (signal == 1 & type == 0) //4-20mA Gauge
		{
			m_unc = new double[] { Uac, Ud, Uamb, Umt_su, Ucalref1, Ucal1, Ures, Uadc, Upamb };
		}
		else if (signal == 1 & type == 1) //4-20mA Absolute
		{
			m_unc = new double[] { Uac, Ud, Uamb, Umt_su, Ucalref1, Ucal1, Ures, Uadc };
		}
		else if (signal == 0 & type == 0) //0-10V Gauge
		{
			m_unc = new double[] { Uac, Ud, Uamb, Umt_su, Ucalref1, Ucal1, Upamb };
		}
		else //0-10V Absolute
		{
			m_unc = new double[] { Uac, Ud, Uamb, Umt_su, Ucalref1, Ucal1 };
		}

        if (type == 0)
        {
            // For gauge type, 1.01325 is added after m_unc is built, so only the combination step
            // sees the offset and the reading-based terms do not.
            P = P + 1.01325;
        }

		double[] Comb_Unc = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, c, P, k);

		// Elements 0 and 2 are scaled back by 100000, and element 1, the relative value, is
		// returned unscaled.
		double Std_Abs_Unc = Comb_Unc[0] * 100000;
		double Unc_Rel = Comb_Unc[1];
		double Exp_Abs_Unc = Comb_Unc[2] * 100000;

		return new double[] { Std_Abs_Unc, Unc_Rel, Exp_Abs_Unc };
	}
}}
