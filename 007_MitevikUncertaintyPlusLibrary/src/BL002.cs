#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Mitevik.Pelrevo.Calculation;
using Mitevik.UncertaintyPlus.Model;
using Mitevik.UnitConverter;

#endregion

namespace Mitevik.UncertaintyPlus.Library
{
    //
    // BL-002 Differential Pressure Calculation
    //
    public class BL002 : UncertaintyCalculation
    {
        #region Constants

        public const string CalcTitle      = "Differential Pressure";
        public const int    CalcRevision   = 1;
        public const string CalcLastModified = "07/10/2014";

        private double[] Coefficients = new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1 };

        #endregion

        #region Fields

        private Input kfactor;
        private Input diffPressureInput;

        private Option digitalOption;
        private Option analogueOption;

        private OptionGroup ManufacturerOptions;
        private Option RosemountOption;
        private Option YokogawaOption;
        private Option ABBOption;
        private Option FoxboroOption;
        private Option HoneywellOption;
        private Option FujiOption;
        private Option SolartronISAOption;
        private Option AutrolOption;
        private Option HartmannBraunOption;
        private Option SolartronMobOption;
        private Option UnspecifiedOption;

        private OptionGroup RosemountModels;
        private OptionGroup YokogawaModels;
        private OptionGroup HoneywellModels;
        private OptionGroup ABBModels;
        private OptionGroup FoxboroModels;
        private OptionGroup AutrolModels;
        private OptionGroup HartmannBraunModels;
        private OptionGroup SolartronMobModels;
        private OptionGroup FujiModels;
        private OptionGroup SolartronISAModels;

        private Option Rosemount_3051CD;
        private Option Rosemount_3051SCD;
        private Option Rosemount_3051L;
        private Option Rosemount_1151DPSmart;
        private Option Rosemount_1151DPAna;
        private Option Rosemount_1151HPSmart;
        private Option Rosemount_1151HPAna;
        private Option Rosemount_3095M;
        private Option Rosemount_2051CD;
        private Option Rosemount_2051L;
        private Option Rosemount_DVS205;
        private Option Yokogawa_EJA110A;
        private Option Yokogawa_EJA118W;
        private Option Yokogawa_EJA130A;
        private Option Yokogawa_EJX110A;
        private Option Yokogawa_EJX130A;
        private Option Yokogawa_EJX210A;
        private Option Yokogawa_EJX910A;
        private Option Yokogawa_EJX930A;
        private Option Yokogawa_EJA110E;
        private Option Honeywell_ST3000100Dig;
        private Option Honeywell_ST3000100Ana;
        private Option Honeywell_ST3000900Dig;
        private Option Honeywell_ST3000900Ana;
        private Option ABB_2600T264DS;
        private Option ABB_2600T264DF;
        private Option ABB_2600T264BS;
        private Option ABB_2600T265DS;
        private Option ABB_600T621D;
        private Option ABB_KSB;
        private Option ABB_KSC;
        private Option ABB_2010TC;
        private Option Foxboro_IDP10Ana;
        private Option Foxboro_IDP10Field;
        private Option Foxboro_IDP10Hart;
        private Option Foxboro_IDP25;
        private Option Foxboro_IDP50;
        private Option Autrol_APT3100;
        private Option Autrol_APT3700;
        private Option Hartmann_ASK800;
        private Option SolartronMob_4301;
        private Option SolartronMob_4301HP;
        private Option Fuji_FCXAIII;
        private Option Fuji_FCXAIIIHighAcc;
        private Option SolatronISA_SST1505DP;

        private OptionGroup Rosemount_3051CDRanges;
        private OptionGroup Rosemount_3051SCDRanges;
        private OptionGroup Rosemount_3051LRanges;
        private OptionGroup Rosemount_1151DPSmartRanges;
        private OptionGroup Rosemount_1151DPAnaRanges;
        private OptionGroup Rosemount_1151HPSmartRanges;
        private OptionGroup Rosemount_1151HPAnaRanges;
        private OptionGroup Rosemount_3095MRanges;
        private OptionGroup Rosemount_2051CDRanges;
        private OptionGroup Rosemount_2051LRanges;
        private OptionGroup Rosemount_DVS205Ranges;
        private OptionGroup Yokogawa_EJA110ARanges;
        private OptionGroup Yokogawa_EJA118WRanges;
        private OptionGroup Yokogawa_EJA130ARanges;
        private OptionGroup Yokogawa_EJX110ARanges;
        private OptionGroup Yokogawa_EJX130ARanges;
        private OptionGroup Yokogawa_EJX210ARanges;
        private OptionGroup Yokogawa_EJX910ARanges;
        private OptionGroup Yokogawa_EJX930ARanges;
        private OptionGroup Yokogawa_EJA110ERanges;
        private OptionGroup Honeywell_ST3000100DigRanges;
        private OptionGroup Honeywell_ST3000100AnaRanges;
        private OptionGroup Honeywell_ST3000900DigRanges;
        private OptionGroup Honeywell_ST3000900AnaRanges;
        private OptionGroup ABB_2600T264DSRanges;
        private OptionGroup ABB_2600T264DFRanges;
        private OptionGroup ABB_2600T264BSRanges;
        private OptionGroup ABB_2600T265DSRanges;
        private OptionGroup ABB_600T621DRanges;
        private OptionGroup ABB_KSBRanges;
        private OptionGroup ABB_KSCRanges;
        private OptionGroup ABB_2010TCRanges;
        private OptionGroup Foxboro_IDP10AnaRanges;
        private OptionGroup Foxboro_IDP10FieldRanges;
        private OptionGroup Foxboro_IDP10HartRanges;
        private OptionGroup Foxboro_IDP25Ranges;
        private OptionGroup Foxboro_IDP50Ranges;
        private OptionGroup Autrol_APT3100Ranges;
        private OptionGroup Autrol_APT3700Ranges;
        private OptionGroup Hartmann_ASK800Ranges;
        private OptionGroup SolartronMob_4301Ranges;
        private OptionGroup SolartronMob_4301HPRanges;
        private OptionGroup Fuji_FCXAIIIRanges;
        private OptionGroup Fuji_FCXAIIIHighAccRanges;
        private OptionGroup SolatronISA_SST1505DPRanges;

        #endregion

        #region Input Data

        private double[][] R3051CD = new double[][]
        {
            new double[] {0.0075 , 0.10, 2,  0.008,   1.000, 0.005, 0.25,  0.05,  1000, 0.25,  0.05,  1.25, 0.75, 1000, 0.125, 0.075, 3, 0 ,    1.5},         //3051C   LOW
            new double[] {0.0623,  0.10, 15, 0.031,   1.000, 0.005, 0.1,   0.25,  1000, 0.1,   0.25,  0.25, 0.2,  1000, 0.25,  0.2,   3, 0.025, 0.4},        //3051C   LOW
            new double[] {0.623,   0.065,10, 0.077,   0.125, 0.005, 0.0125,0.0625,   5, 0.025, 0.125, 0.05, 0.05, 1000, 0.05,  0.05,  3, 0.015, 0.1},     //3051C   MED
            new double[] {2.49,    0.065,10, 0.264,   0.125, 0.005, 0.0125,0.0625,   5, 0.025, 0.125, 0.05, 0.05, 1000, 0.05,  0.05,  3, 0.015, 0.1},     //3051C   MED
            new double[] {20.6,    0.065,10, 2.075,   0.125, 0.005, 0.0125,0.0625,   5, 0.025, 0.125, 0.2348, 0.2, 1000, 0.2348, 0.2,  3, 0.015, 0},    //3051C   HIGH
            new double[] {0.623,   0.04, 5,  0.077,   0.125, 0.005, 0.0125,0.0625,   5, 0.025, 0.125, 0.05, 0.05, 1000, 0.05,  0.05,  3, 0.015, 0.1},     //3051C   MED High Accuracy (ppm) for span when DP < 1/2 max 
            new double[] {2.49,    0.04, 5,  0.264,   0.125, 0.005, 0.0125,0.0625,   5, 0.025, 0.125, 0.05, 0.05, 1000, 0.05,  0.05,  3, 0.015, 0.1},     //3051C   MED High Accuracy (ppm) for span when DP < 1/2 max 
            new double[] {20.6,    0.04, 5,  2.075,   0.125, 0.005, 0.0125,0.0625,   5, 0.025, 0.125, 0.2348, 0.2, 1000, 0.2348, 0.2,  3, 0.015, 0 }    //3051C   HIGH High Accuracy (ppm) for span when DP < 1/2 max 
        };

        private double[][] R3051SCD = new double[][]
        {
    //for corresponding range URVs see attached document

             new double[] {0.0075 , 0.10, 2,  0.008,  0.067, 0.005, 0.25,  0.05,  30, 0.25,  0.05,  1.25, 0.75, 1000, 1.25, 0.75, 3, 0,    0.05, 1.5},        //3051S - C0
             new double[] {0.0623,  0.10, 15, 0.031,  0.067, 0.005, 0.1,   0.25,  50, 0.1,   0.25,  0.25, 0.2,  1000, 0.25, 0.2,  3, 0.025,0.005, 0.4},      //3051S - C1
             new double[] {0.623,   0.065,10, 0.077,  0.067, 0.005, 0.0125,0.0625, 5,  0.025, 0.125, 0.1174,0.05, 1000, 0.1174,0.05, 3, 0.015, 0.005, 0.1},   //3051S - C2
             new double[] {2.49,    0.065,10, 0.264,  0.067, 0.005, 0.0125,0.0625, 5,  0.025, 0.125, 0.1174,0.05, 1000, 0.1174,0.05, 3, 0.015, 0.005, 0.1},  //3051S - C3
             new double[] {20.6,    0.065,10, 2.075,  0.067, 0.005, 0.0125,0.0625, 5,  0.025, 0.125, 0.2348,0.2,  1000, 0.2348,0.2,  3, 0.015, 0.005, 0 },    //3051S - C4
             
             new double[] {0.0075,  0.09, 2, 0.007,  0.05,  0.005,  0.25,  0.05, 30, 0.25,  0.05, 1.25,  0.75, 1000, 1.25, 0.75, 3, 0,     0.045, 1.5},       //3051S - U0
             new double[] {0.0623,  0.09, 15, 0.021,  0.05,  0.005,   0.1,   0.25, 50,   0.1,  0.25,  0.25,   0.2, 1000, 0.25,  0.2, 3, 0.015, 0.005, 0.4},    //3051S - U1
             new double[] {0.623 ,  0.025,10, 0.049, 0.05 , 0.005 ,0.009 ,0.025 , 10 ,0.018,  0.08, 0.0674, 0.025,1000, 0.0674, 0.025,3 ,0.005, 0.0035,0.05},    //3051S - U2
             new double[] {2.49  ,  0.025,10, 0.179, 0.05 , 0.005 ,0.009 ,0.025 , 10 ,0.018,  0.08, 0.0674, 0.025,1000, 0.0674, 0.025,3 ,0.005, 0.0035,0.05},    //3051S - U3
             new double[] {20.6  ,  0.025,10, 1.447, 0.05 , 0.005 ,0.009 ,0.025 , 10 ,0.018,  0.08, 0.2348, 0.2  ,1000, 0.2348, 0.2  ,3 ,0.005, 0.0035,0 },      //3051S - U4

             new double[] {0.623 ,  0.020,8, 0.0487, 0.05 , 0.005 ,0.000 ,0.0650 ,100  ,0.000,  0.298, 0.0674, 0.025,1000, 0.0674, 0.025,3 ,0    , 0    ,0.05},    //3051S - UF2
             new double[] {2.49  ,  0.020,8, 0.1345, 0.05 , 0.005 ,0.000 ,0.0650 ,100  ,0.000,  0.996, 0.0674, 0.025,1000, 0.0674, 0.025,3 ,0    , 0    ,0.05}     //3051S - UF3

        };

        private double[][] R3051L = new double[][]
        {
        //inuse array contains the following
        //[0] = URL (bar)
        //[1] = Ref Acc high span (% span)
        //[2] = Ref Acc change span (URL:span)
        //[3] = Ref Acc low span (% span)
        //[4] = Drift  (60 months) (% URL)
        //[5] = Power supply effect per V (% span)
        //[6] = Amb temp effect/28K before GULV adjusted to @1000psi (%URL)
        //[7] = Amb temp effect/28K before GULV adjusted to @1000psi (%SPAN)
        //[8] = Amb temp effect/28K before GULV adjusted to @1000psi (URL:span)
        //[9] = Amb temp effect/28K before GULV adjusted to @1000psi (%URL)
        //[10]= Amb temp effect/28K before GULV adjusted to @1000psi (%SPAN)
        //[11]= Stat press effect/1000psi before GULV adjusted to @1000psi (%URL)
        //[12]= Stat press effect/1000psi before GULV adjusted to @1000psi (%SPAN)
        //[13]= Stat press effect/1000psi before GULV adjusted to @1000psi (URL:span)
        //[14]= Stat press effect/1000psi before GULV adjusted to @1000psi (%URL)
        //[15]= Stat press effect/1000psi before GULV adjusted to @1000psi (%SPAN)
        //[16]= Confidence level

        //REF ACC ipso facto set at @ 15psi (zero-based span)
        //Transmitter temp effect (/28C) incorporates URL:Span ratio effect - presented as @ 1000psi (not GULV)
        //Overpressure effect uses URL as basis - masquerades as % span/1000psi - converted to %URL

        //Split Pack Ref Accs amended (slash 2)
        new double[] {0.623,   0.075,  10,   0.077,    0.1,   0.005, 0,     0,     5,   0,    0,   0,     0,       1000, 0,     0,   3, 0,     0    },    // 3051L   3 ( 1.65 /2) 
        new double[] {2.49,    0.075,  10,   0.264,    0.1,   0.005, 0,     0,     5,   0,    0,   0,     0,       1000, 0,     0,   3, 0,     0    },    // 3051L   4 ( 1.65 /2)
        new double[] {20.6,    0.075,  10,   2.075,    0.1,   0.005, 0,     0,     5,   0,    0,   0,     0,       1000, 0,     0,   3, 0,     0    }     // 3051L   5 ( 1.65 /2)
        };
        
        private double[][] R1151DPSmart = new double[][]
        {
        //Ref info acquired from 1151ZZBF.docx (Ref 02) (2014/01/03)
        //Ref Accs result from Ref Info after /3

        new double[] {0.075 , 0.075,  10,   -0.070,  0.25,  0.005, 0.2,  0.18,  1000, 0.2, 0.18, 0.25,  0.25, 1000,  0.25, 0.25, 2, 0.5},        //1151DP - _3
        new double[] {0.373 , 0.075,  10,   0.0490,  0.25,  0.005, 0.1,  0.09,  1000, 0.1, 0.09, 0.125, 0.125,1000,  0.125,0.125, 2, 0.25},       //1151DP - _4
        new double[] {1.865 , 0.075,  10,   0.6460,  0.25,  0.005, 0.1,  0.09,  1000, 0.1, 0.09, 0.125, 0.125,1000,  0.125,0.125, 2, 0.25},       //1151DP - _5
        new double[] {6.895 , 0.075,  10,   2.6580,  0.25,  0.005, 0.1,  0.09,  1000, 0.1, 0.09, 0.25,  0.125,1000,  0.25, 0.125, 2, 0.25}        //1151DP - _6
        };

        private double[][] R1151DPAnalogue = new double[][]
        {
        //Ref info acquired from 1151ZZBF.docx (Ref 02) (2014/01/03)
        //Ref Accs result from Ref Info after /3

        new double[] {0.075 , 0.20 ,1000, 0.2 , 2,     0.005, 0.5,  0.5,  1000, 0.5, 0.5 , 0.25, 0.25, 1000, 0.25, 0.25, 2 ,0.5},    //DA U combined with DP analogue extended in Range(4) based on ISA78 150 barg
        new double[] {0.373 , 0.20 ,1000, 0.2 , 2,     0.005, 0.25, 0.25, 1000, 0.25, 0.25,0.125,0.125, 1000, 0.125,0.125, 2 ,0.25},   //DA U combined with DP analogue extended in Range(4) based on ISA78 150 barg
        new double[] {1.865 , 0.20 ,1000, 0.2 , 2,     0.005, 0.25, 0.25, 1000, 0.25, 0.25,0.125,0.125, 1000, 0.125,0.125, 2 ,0.25},   //DA U combined with DP analogue extended in Range(4) based on ISA78 150 barg
        new double[] {6.895 , 0.25 ,1000, 0.25,2.5   , 0.005, 0.25, 0.25, 1000, 0.25, 0.25,0.25,0.125, 1000, 0.25, 0.125, 2 ,0.25}    //DA U combined with DP analogue extended in Range(4) based on ISA78 150 barg
        };

        private double[][] R1151HPSmart = new double[][]
        {
        //Ref info acquired from 1151ZZBF.docx (Ref 02) (2014/01/03)
        //Ref Accs result from Ref Info after /3

        new double[] {0.075 , 0.075,  10, -0.070, 0.625, 0.005, 0.200, 0.18, 1000, 0.2,  0.18, 0.4444,0.125,1000, 0.4444, 0.125, 2},        //1151HP - _3
        new double[] {0.373 , 0.075,  10,  0.0490,0.625, 0.005, 0.1,   0.09, 1000, 0.1,  0.09, 0.4444,0.125,1000, 0.4444, 0.125, 2},        //1151HP - _4
        new double[] {1.865 , 0.075,  10,  0.6460,0.625, 0.005, 0.1,   0.09, 1000, 0.1,  0.09, 0.4444,0.125,1000, 0.4444, 0.125, 2},        //1151HP - _5
        new double[] {6.895,  0.075,  10,  2.6580,0.625, 0.005, 0.1,   0.09, 1000, 0.1,  0.09, 0.4444,0.125,1000, 0.4444, 0.125, 2}         //1151HP - _6
        };

        private double[][] R1151HPAnalogue = new double[][]
        {
        //1151HP Ref Accs = Ref Accs in DP analogue not Range(4) + ISA78 25-60 bara + TM:8

        new double[] {0.075 , 0.20 ,1000, 0.2,  2,    0.005, 0.5,  0.5,  1000, 0.5, 0.5, 0.4444, 0.125, 1000, 0.4444, 0.125, 2},             //HP A U combined with DA analogue not Range(4) -no specific data available
        new double[] {0.373 , 0.20 ,1000, 0.2,  2,    0.005, 0.25, 0.25, 1000, 0.25,0.25,0.4444, 0.125, 1000, 0.4444, 0.125, 2},             //HP A U combined with DA analogue not Range(4) -no specific data available
        new double[] {1.865 , 0.20 ,1000, 0.2,  2,    0.005, 0.25, 0.25, 1000, 0.25, 0.25,0.4444,0.125, 1000, 0.4444, 0.125, 2},             //HP A U combined with DA analogue not Range(4) -no specific data available
        new double[] {6.895 , 0.25 ,1000, 0.25, 2.5,  0.005, 0.25, 0.25, 1000, 0.25, 0.25, 0.4444,0.125,1000, 0.4444, 0.125, 2}              //HP A U combined with DA analogue not Range(4) -no specific data available
        };

        private double[][] R3095M = new double[][]
        {
            new double[] {0.0623,  0.10,  15,  0.031,  1.000, 0.005,  0.2000,  0.25, 30, 0.24,  0.15,  0.0625,  0.5,    1000, 0.0625, 0.5,   3},        //3095  - Low     
            new double[] {0.623,   0.075, 10,  0.087,  0.125, 0.005,  0.0250,  0.125,30, 0.035, 0.175, 0.05,    0.2,    1000, 0.05,   0.2,   3},         //3095  - Medium  
            new double[] {2.49,    0.075, 10,  0.274,  0.125, 0.005,  0.0250,  0.125,30, 0.035, 0.175, 0.05,    0.2,    1000, 0.05,   0.2,   3},        //3095  - High       
            new double[] {0.623,   0.025, 3,   0.2057, 0.125, 0.005,  0.0000,  0.065, 3,  0.000, 0.455, 0.05,    0.2,    1000, 0.05,   0.2,   3},       //3095  - UF2
            new double[] {2.49,    0.025, 3,   0.7471, 0.125, 0.005,  0.0000,  0.065, 3,  0.000, 1.743, 0.05,    0.2,    1000, 0.05,   0.2,   3} 		  //3095  - UF3
        };

        private double[][] R2051CD = new double[][]
        {
            new double[] {0.0623, 0.10,  15,    0.031,    1.000, 0.005, 0.2, 0.5, 1000, 0.2, 0.5, 0.5, 0.2, 1000, 0.5, 0.2,  3, 0.025, 0.4},   //2051CD - Low
            new double[] {0.62,   0.075, 10,    0.087,    0.25,  0.005, 0.025, 0.125,  5, 0.05, 0.25, 0.1, 0.05, 1000, 0.1, 0.05, 3, 0.025, 0.1},   //2051CD - Medium
            new double[] {2.49,   0.075, 10,    0.274,    0.25,  0.005, 0.025, 0.125,  5, 0.05, 0.25, 0.1, 0.05, 1000, 0.1, 0.05, 3, 0.025, 0.1},   //2051CD - High
            new double[] {20.6,   0.075, 10,    2.085,    0.25,  0.005, 0.025, 0.125,  5, 0.05, 0.25, 0.2348, 0.2, 1000,   0.2348, 0.2, 3, 0.025, 0},  //2051CD - High
            new double[] {137.9,  0.075, 10,    13.815,   0.25,  0.005, 0.025, 0.125,  5, 0.05, 0.25, 0.2348, 0.2, 1000, 0.2348, 0.2, 3, 0.025, 0},  //2051CD - High

            new double[] {0.62,   0.065, 10,    0.077,    0.125, 0.005, 0.025, 0.125, 5, 0.05, 0.25, 0.1, 0.05, 1000, 0.1, 0.05, 3, 0.015, 0.1},   //2051CDH - Low
            new double[] {2.49,   0.065, 10,    0.264,    0.125, 0.005, 0.025, 0.125,  5, 0.05, 0.25, 0.1, 0.05, 1000, 0.1, 0.05, 3, 0.015, 0.1},   //2051CDH - Medium
            new double[] {20.6,   0.065, 10,    2.075,    0.125, 0.005, 0.025, 0.125,  5, 0.05, 0.25, 0.2348, 0.2, 1000, 0.2348, 0.2, 3, 0.015, 0},  //2051CDH - High
            new double[] {137.9,  0.065, 10,    13.805,   0.125, 0.005, 0.025, 0.125,  5, 0.05, 0.25, 0.2348, 0.2, 1000, 0.2348, 0.2, 3, 0.015, 0}   //2051CDH - High
        };

        private double[][] R2051L = new double[][]
        {
        //inuse array contains the following
        //[0] = URL (bar)
        //[1] = Ref Acc high span (% span)
        //[2] = Ref Acc change span (URL:span)
        //[3] = Ref Acc low span (% span)
        //[4] = Drift (60 months) (%URL)
        //[5] = Power supply effect per V (% span)
        //[6] = Amb temp effect/28K before GULV adjusted to @1000psi (%URL)
        //[7] = Amb temp effect/28K before GULV adjusted to @1000psi (%SPAN)
        //[8] = Amb temp effect/28K before GULV adjusted to @1000psi (URL:span)
        //[9] = Amb temp effect/28K before GULV adjusted to @1000psi (%URL)
        //[10]= Amb temp effect/28K before GULV adjusted to @1000psi (%SPAN)
        //[11]= Stat press effect/1000psi before GULV adjusted to @1000psi (%URL)
        //[12]= Stat press effect/1000psi before GULV adjusted to @1000psi (%SPAN)
        //[13]= Stat press effect/1000psi before GULV adjusted to @1000psi (URL:span)
        //[14]= Stat press effect/1000psi before GULV adjusted to @1000psi (%URL)
        //[15]= Stat press effect/1000psi before GULV adjusted to @1000psi (%SPAN)
        //[16]= Confidence level

        //2051L model has no effects of any kind
        new double[] {0.62,   0.075,   10,   0.087,  0.25,   0.005,   0,      0,      5,   0,      0,      0,     0,     1000,  0,      0,    3, 0.025, 0},       //2051L - 2
        new double[] {2.49,   0.075,   10,   0.274,  0.25,   0.005,   0,      0,      5,   0,      0,      0,     0,     1000,  0,      0,    3, 0.025, 0},       //2051L - 3
        new double[] {20.6,   0.075,   10,   2.085,  0.25,   0.005,   0,      0,      5,   0,      0,      0,     0,     1000,  0,      0,    3, 0.025, 0}        //2051L - 4
        };

        private double[][] RDVS205 = new double[][]
        {
        new double[] {0.62,   0.1,  10,   0,      0.125, 0.005,  0.025,  0.125,  30, 0.035, 0.175, 0.05,  0.2, 1000, 0.05,  0.2,  3 },   //DVS205 - 205E622m
        new double[] {2.49,   0.1,  10,   0,      0.125, 0.005,  0.025,  0.125,  30, 0.035, 0.175, 0.05,  0.2, 1000, 0.05,  0.2,  3 },   //DVS205 - 205E25
        new double[] {0.62,  0.075, 10,   0.087,  0.125, 0.005,  0.025,  0.125,  30, 0.035, 0.175, 0.05,  0.2, 1000, 0.05,  0.2,  3 },   //DVS205 - 205P622m
        new double[] {2.49,  0.075, 10,   0.274,  0.125, 0.005,  0.025,  0.125,  30, 0.035, 0.175, 0.05,  0.2, 1000, 0.05,  0.2,  3 }    //DVS205 - 205P25
        };

        private double[][] REJA110A = new double[][]
        {
        //inuse array contains the following
        //[0] = URL (bar)
        //[1] = Ref Acc high span (% span)
        //[2] = Ref Acc change span (URL:span)
        //[3] = Ref Acc low span (% span)
        //[4] = Drift (60 months) (%URL)
        //[5] = Power supply effect per V (%SPAN)
        //[6] = Ambient temperature effect (%URL)
        //[7] = Ambient temperature effect (%SPAN)
        //[8] = Ambient temperature effect (URL:span)
        //[9] = Ambient temperature effect/2° (%URL)
        //[10]= Ambient temperature effect/2° (%SPAN)
        //[11]= Static press effect (%URL)
        //[12]= Static press effect (%SPAN)
        //[13]= Static press effect (URL:span)
        //[14]= Static press effect/1000psi (%URL)
        //[15]= Static press effect/1000psi (%SPAN)
        //[16]= Confidence level

        //NOTE: From 3x span on PT effect is likely to take over from ref acc!!! Someone will have to do more work!! 

        //Yoko says
        //110A/120A (excluding 130A) Range L          Span/50
        //110A/120A (excluding 130A) Range M and H    Span/200
        //110A/120A (excluding 130A) Range L           URL * 0.5 / 1000 psi

        //110A/120A (excluding 130A) Range M and H    URL * 0.5 / 1000 psi

        new double[] {0.1, 0.065, 3.333,  0.055, 1.000, 0.005,  0.0900, 0.080, 1000, 0.090, 0.080, 0.104,  0.14, 1000, 0.104, 0.140, 3, 0.03},    //110A L L
        new double[] {1,   0.065, 10,           0.125, 0.100, 0.005,  0.0200, 0.070, 1000, 0.020, 0.070, 0.028,  0.10, 1000, 0.028, 0.100, 3, 0.1}, //0.004,  0.008 GULV - FALSE, TRUE  110A L M
        new double[] {5,   0.065, 5,            1.025, 0.100, 0.005,  0.0150, 0.070, 1000, 0.015, 0.070, 0.028,  0.10, 1000, 0.028, 0.100, 3, 1}  //0.0035, 0.007 GULV - FALSE, TRUE  110A L H 
        };
                                                              
        private double[][] REJA118W = new double[][]
        {
        //The unspecified data is present in the U of c=1 column (GULV)
        //inuse array contains the following
        //[0] = URL (bar)
        //[1] = Ref Acc high span (% span)
        //[2] = Ref Acc change span (URL:span)
        //[3] = Ref Acc low span (% span)
        //[4] = Drift  (60 months) (% URL)
        //[5] = Power supply effect per V (%SPAN)
        //[6] = Ambient temperature effect (%URL)
        //[7] = Ambient temperature effect (%SPAN)
        //[8] = Ambient temperature effect (URL:span)
        //[9] = Ambient temperature effect/2° (%URL)
        //[10]= Ambient temperature effect/2° (%SPAN)
        //[11]= Static press effect(zero) (%URL)
        //[12]= Static press effect(zero) (%SPAN)
        //[13]= Static press effect(zero) (URL:span)
        //[14]= Static press effect(zero) (%URL)
        //[15]= Static press effect(zero) (%SPAN)
        //[16]= Confidence level
 
        new double[] {1, 0.2, 5, 0, 0,   0.005, 0,    1.400,   5, 0, 0, 0,        0.14,  5, 0,      0,      3,  0.2},  //118_fixedL_M_Steel, SPAN/50, URL x I.4/1000 psi.
        new double[] {5, 0.2, 5, 0, 0,   0.005, 0,    1.400,   5, 0, 0, 0,        0.14,  5, 0,      0,      3,  1},  //118_fixedL_H_Steel, SPAN/200, URL x I.4/1000 psi.
        new double[] {1, 0.2, 5, 0, 0,   0.005, 0,    2.000,   5, 0, 0, 0,        0.40,  5, 0,      0,      3,  0.2},  //118_fixedM_M_Steel, SPAN/50, URL x I.4/1000 psi.
        new double[] {5, 0.2, 5, 0, 0,   0.005, 0,    2.000,   5, 0, 0, 0,        0.40,  5, 0,      0,      3,  1},  //118_fixedM_H_Steel, SPAN/200, URL x I.4/1000 psi.
        new double[] {1, 0.2, 5, 0, 0,   0.005, 0,    2.000,   5, 0, 0, 0,        0.40,  5, 0,      0,      3,  0.2},  //118_fixedH_M_Steel, SPAN/50, URL x I.4/1000 psi.
        new double[] {5, 0.2, 5, 0, 0,   0.005, 0,    2.000,   5, 0, 0, 0,        0.40,  5, 0,      0,      3,  1},  //118_fixedH_H_Steel, SPAN/200, URL x I.4/1000 psi.
        new double[] {1, 0.2, 5, 0, 0,   0.005, 0,    2.000,   5, 0, 0, 0,        0.40,  5, 0,      0,      3,  0.2},  //118_fixedL_M_Tant, SPAN/50, URL x I.4/1000 psi.
        new double[] {5, 0.2, 5, 0, 0,   0.005, 0,    2.000,   5, 0, 0, 0,        0.40,  5, 0,      0,      3,  1}        //118_fixedL_H_Tant, SPAN/200, URL x I.4/1000 psi.

        };

        private double[][] REJA130A = new double[][]
        {
        //inuse array contains the following
        //[0] = URL (bar)
        //[1] = Ref Acc high span (% span)
        //[2] = Ref Acc change span (URL:span)
        //[3] = Ref Acc low span (% span)
        //[4] = Drift (60 months) (% URL)
        //[5] = Power supply effect per V (% span)
        //[6] = Ambient temperature effect (% URL)
        //[7] = Ambient temperature effect (% span)
        //[8] = Ambient temperature effect (URL:span)
        //[9] = Ambient temperature effect/2° (%URL)
        //[10]= Ambient temperature effect/2° (%SPAN)
        //[11]= Static press effect (% URL)
        //[12]= Static press effect (% span)
        //[13]= Static press effect (URL:span)
        //[14]= Static press effect/1000psi (%URL)
        //[15]= Static press effect/1000psi (%SPAN)
        //[16]= Confidence level

        new double[] {1,      0.075, 10, 0.125, 0.1, 0.005, 0.0200, 0.070, 1000, 0.020, 0.0700, 0.028, 0.1000, 1000, 0.028, 0.1000, 3, 0.1}, //U value estimated for 110A M as GULV FALSE - no data available as yet
        new double[] {5,      0.075, 5, 1.025, 0.1, 0.005, 0.0150, 0.070, 1000, 0.015, 0.0700, 0.028, 0.1000, 1000, 0.028, 0.1000, 3, 1}  //0.0035, 0.007 GULV - FALSE, TRUE  
        };

        private double[][] REJX110A = new double[][]
        {
        //inuse array contains the following
        //[0] = URL (bar)
        //[1] = Ref Acc high span (% span)
        //[2] = Ref Acc change span (URL:span)
        //[3] = Ref Acc low span (% span)
        //[4] = Drift (60 months) (% URL)
        //[5] = Power supply effect per V (% span)
        //[6] = Ambient temperature effect (% URL)
        //[7] = Ambient temperature effect (% span)
        //[8] = Ambient temperature effect (URL:span)
        //[9] = Ambient temperature effect/2° (%URL)
        //[10]= Ambient temperature effect/2° (%SPAN)
        //[11]= Static press effect (% URL)
        //[12]= Static press effect (% span)
        //[13]= Static press effect (URL:span)
        //[14]= Static press effect/1000psi (%URL)
        //[15]= Static press effect/1000psi (%SPAN)
        //[16]= Confidence level

        //  110A L                     110A M                             110A H                                110A F                                110A V   
        new double[] {0.1, 0.040, 5, 0.025, 0.0333, 0.005, 0.0900, 0.055, 1000, 0.0900, 0.055, 0.05, 0.075, 1000, 0.050, 0.0750, 3, 0.015,  0.0050 },     //ST3000 L
        new double[] {1,   0.040, 20, 0.075, 0.0333, 0.005, 0.0090, 0.040, 1000, 0.0090, 0.040, 0.02, 0.075, 1000, 0.020, 0.0750, 3, 0.002,  0.0019},     //ST3000 M
        new double[] {5,   0.040, 7.14, 0.495, 0.0333, 0.005, 0.0125, 0.040, 1000, 0.0125, 0.040, 0.028, 0.075, 1000, 0.028, 0.0750, 3, 0.005, 0.0049},
        new double[] {0.05,0.040, 2.5, 0, 0.500, 0.005, 0.1800, 0.055, 1000, 0.1800, 0.055, 0.1, 0.075, 1000, 0.100, 0.0750, 3, 0.015,  0.0100},          //ST3000 Range 635 mmH2O Limited to Range 685 mmH2O in depositional move
        new double[] {140, 0.040, 28, 0, 0.0333, 0.005, 0.0125, 0.040, 1000, 0.0125, 0.040, 0.028, 0.075, 1000, 0.028, 0.0750, 3, 0.005, 0.00125}

        //    Span     17.4mbar    35mbar     140bar            1.75kPa        1.4bara
        };

        private double[][] REJX130A = new double[][]
        {
        //inuse array contains the following
        //[0] = URL (bar)
        //[1] = Ref Acc high span (% span)
        //[2] = Ref Acc change span (URL:span)
        //[3] = Ref Acc low span (% span)
        //[4] = Drift (60 months) (% URL)
        //[5] = Power supply effect per V (% span)
        //[6] = Ambient temperature effect (% URL)
        //[7] = Ambient temperature effect (% span)
        //[8] = Ambient temperature effect (URL:span)
        //[9] = Ambient temperature effect/2° (%URL)
        //[10]= Ambient temperature effect/2° (%SPAN)
        //[11]= Static press effect (% URL)
        //[12]= Static press effect (% span)
        //[13]= Static press effect (URL:span)
        //[14]= Static press effect/1000psi (%URL)
        //[15]= Static press effect/1000psi (%SPAN)
        //[16]= Confidence level

        //  130A M                     130A H
        new double[] {1,  0.040, 10, 0.075, 0.0333, 0.005, 0.0090, 0.070, 1000, 0.0090, 0.070, 0.02,  0.075, 1000, 0.020, 0.0750, 3, 0.0035},              //ST3000 M
        new double[] {5,  0.040, 7.14, 0.495, 0.0333, 0.005, 0.0125, 0.070, 1000, 0.0125, 0.070, 0.028, 0.075, 1000, 0.028, 0.0750, 3, 0.0049}
        };

        private double[][] REJX210A = new double[][]
        {
        //inuse array contains the following
        //[0] = URL (bar)
        //[1] = Ref Acc high span (% span)
        //[2] = Ref Acc change span (URL:span)
        //[3] = Ref Acc low span (% span)
        //[4] = Drift (60 months) (% URL)
        //[5] = Power supply effect per V (% span)
        //[6] = Ambient temperature effect (% URL)
        //[7] = Ambient temperature effect (% span)
        //[8] = Ambient temperature effect (URL:span)
        //[9] = Ambient temperature effect/2° (%URL)
        //[10]= Ambient temperature effect/2° (%SPAN)
        //[11]= Static press effect (% URL)
        //[12]= Static press effect (% span)
        //[13]= Static press effect (URL:span)
        //[14]= Static press effect/1000psi (%URL)
        //[15]= Static press effect/1000psi (%SPAN)
        //[16]= Confidence level

        new double[] {1, 0.075, 10, 0.01, 0.5,  0.005, 0.056, 0.224, 1000, 0.056, 0.224, 0.07,  0.28, 1000, 0.070, 0.2800, 3, 0.025,   0.0000},     //510_0001_7BF - 0-1.5 Zero & 1-5
        new double[] {5, 0.075, 5,  0.005, 0.5, 0.005, 0.028, 0.140, 1000, 0.028, 0.140, 0.07, 0.28, 1000, 0.070, 0.2800, 3, 0.025,   0.0000}

        };

        private double[][] REJX910A = new double[][]
        {
        //inuse array contains the following
        //[0] = URL (bar)
        //[1] = Ref Acc high span (% span)
        //[2] = Ref Acc change span (URL:span)
        //[3] = Ref Acc low span (% span)
        //[4] = Drift (60 months) (% URL)
        //[5] = Power supply effect per V (% span)
        //[6] = Ambient temperature effect (% URL)
        //[7] = Ambient temperature effect (% span)
        //[8] = Ambient temperature effect (URL:span)
        //[9] = Ambient temperature effect/2° (%URL)
        //[10]= Ambient temperature effect/2° (%SPAN)
        //[11]= Static press effect (% URL)
        //[12]= Static press effect (% span)
        //[13]= Static press effect (URL:span)
        //[14]= Static press effect/1000psi (%URL)
        //[15]= Static press effect/1000psi (%SPAN)
        //[16]= Confidence level

        
        new double[] {0.1,  0.04, 5.0, 0.005, 0.0333, 0.005, 0.09,  0.055, 1000, 0.090, 0.055, 0.05, 0.075, 1000, 0.05,   0.075, 3},    //ST3000 L
        new double[] {1,    0.04, 10, 0.0035, 0.0333, 0.005, 0.009, 0.040, 1000, 0.009, 0.040, 0.02, 0.075, 1000, 0.02,   0.075, 3},    //ST3000 M - old error
        new double[] {5,    0.04, 7.14,0.0049, 0.0333, 0.005, 0.0125,0.040, 1000, 0.0125,0.040, 0.028,0.075, 1000, 0.028, 0.075, 3}
        };

        private double[][] REJX930A = new double[][]
        {
        //inuse array contains the following
        //[0] = URL (bar)
        //[1] = Ref Acc high span (% span)
        //[2] = Ref Acc change span (URL:span)
        //[3] = Ref Acc low span (% span)
        //[4] = Drift (60 months) (% URL)
        //[5] = Power supply effect per V (% span)
        //[6] = Ambient temperature effect (% URL)
        //[7] = Ambient temperature effect (% span)
        //[8] = Ambient temperature effect (URL:span)
        //[9] = Ambient temperature effect/2° (%URL)
        //[10]= Ambient temperature effect/2° (%SPAN)
        //[11]= Static press effect (% URL)
        //[12]= Static press effect (% span)
        //[13]= Static press effect (URL:span)
        //[14]= Static press effect/1000psi (%URL)
        //[15]= Static press effect/1000psi (%SPAN)
        //[16]= Confidence level


        new double[] {1, 0.04, 10,  0.0035, 0.0333, 0.005, 0.009, 0.070, 1000, 0.009, 0.07, 0.02,  0.075, 1000, 0.020, 0.0750, 3},          //ST3000 M
        new double[] {5, 0.04, 7.14,0.0049, 0.0333, 0.005, 0.0125,0.070, 1000, 0.0125,0.07, 0.028, 0.075, 1000, 0.028, 0.0750, 3}
        };

        private double[][] REJA110E = new double[][]
        {
        //inuse array contains the following
        //[0] = URL (bar)
        //[1] = Ref Acc high span (% span)
        //[2] = Ref Acc change span (URL:span)
        //[3] = Ref Acc low span (% span)
        //[4] = Drift (60 months) (% URL)
        //[5] = Power supply effect per V (%SPAN)
        //[6] = Ambient temperature effect (%URL)
        //[7] = Ambient temperature effect (%SPAN)
        //[8] = Ambient temperature effect (URL:span)
        //[9] = Ambient temperature effect/2° (%URL)
        //[10]= Ambient temperature effect/2° (%SPAN)
        //[11]= Static press effect (%URL)
        //[12]= Static press effect (%SPAN)
        //[13]= Static press effect (URL:span)
        //[14]= Static press effect/1000psi (%URL)
        //[15]= Static press effect/1000psi (%SPAN)
        //[16]= Confidence level
        
        //FOR F
        //A   1 bar (200 inH2O) 8k
        //B   700 mbar (100)
        //C   350mbar (48)
        //D   140mbar (20)
        //E   50mbar (2)
        new double[] {0.05, 0.055, 2.5, 0, 1.000, 0.005, 0.1800, 0.080, 1000, 0.1800, 0.080, 0.208, 0.04, 1000, 0.208, 0.0400, 3, 0.005, 0.0200 },             //F		Pressure Start:0.05LRL to 0.3URL: URL - drift the same as standard APT, for the overall ranges.
        new double[] {1, 0.055, 20, 0,  0.050, 0.005, 0.0200, 0.070, 1000, 0.0200, 0.070, 0.028, 0.100, 1000, 0.280, 0.0100, 3, 0.005, 0.0025 },             //M		    Ref acc applied in case that the pressure measured is below the one at which we have best Ref Acc
        new double[] {5, 0.055, 5, 0,  0.050,  0.005, 0.0150, 0.070, 1000, 0.0150, 0.070, 0.028, 0.100, 1000, 0.280, 0.0100, 3, 0.005, 0.0100 },             //H
        new double[] {140, 0.055, 10, 0,  0.050,  0.005, 0.0300, 0.070, 1000, 0.0300, 0.070, 0.028, 0.100, 1000, 0.280, 0.0100, 3, 0.005, 0.0050 }             //V
        };

        private double[][] RST3000100Dig = new double[][]
        {
        //We don't actually know the digital specification as ST3000 DRC guses
        //it is the same as depicted on passport
        new double[] {1,   0.0625,  16 , 0.075, 0.05,  0.005, 0,   0.075, 8, 0,   0.15,  0,   0.15,  8, 0,   0.244, 2, 0.0125, 3.1, 6.25, 0.0875,   7.8125},   //STD120
        new double[] {1.5, 0.05,   24 , 0.059, 0.075, 0.005, 0,   0.075, 12, 0,   0.15,  0,   0.2,  12, 0,   0.294, 2, 0.0125, 2.325, 6.25, 0.1375,   7.8125},   //STD125
        new double[] {7,   0.0625, 6.667, 0.126, 0.2,  0.005, 0,   0.075, 3.333, 0,  0.027,  0,   0.15,  3.333, 0,  0.09,  2, 0.125,  0.05,  0.1, 0.0875,   0.125},   //STD130
        new double[] {1,  0.035 , 16 , 0.075, 0.05,  0.005, 0,   0.075, 8, 0,   0.15,  0,   0.15,  8, 0,   0.244, 2, 0.0125, 3.1, 6.25, 0.0875,   7.8125}     //why is the high accuracy range missing from 100 dig?
        };


        private double[][] RST3000100Anal = new double[][]
        {
        //Ref eq to passport
        new double[] {1,    0.075, 16, 0.087, 0.05,  0.005, 0, 0.1, 8, 0, 0.175, 0,  0.15, 8, 0, 0.244, 2, 0.025,  3.1, 6.25, 0.0875, 7.8125},   //STD120
        new double[] {1.5,  0.075, 24, 0.084, 0.075, 0.005, 0, 0.1, 12, 0, 0.175, 0, 0.2, 12, 0, 0.294, 2, 0.0375, 2.325, 6.25, 0.1375, 7.8125},  //STD125
        new double[] {7,    0.075, 6.667, 0.251, 0.2, 0.005, 0, 0.1, 3.333, 0, 0.052, 0, 0.15, 3.333, 0, 0.015, 2, 0.25, 0.05, 0.1, 0.0125, 0.125}, //STD130
        new double[] {1,    0.0375, 16, 0.087, 0.05,  0.005, 0, 0.1, 8 , 0, 0.175, 0,  0.15, 8, 0, 0.244, 2, 0.025,  3.1, 6.25, 0.0875, 7.8125}   //Higher accuracy - same as passport though?
        };

        private double[][] RST3000900Dig = new double[][]
        {
        //Ref eq to passport
        new double[] {1,    0.0625, 16, 0.075, 0.075, 0.005, 0, 0.225, 8, 0, 0.45, 0,  0.3, 8, 0, 0.525, 2, 3.1, 18.75},                     //STD924
        new double[] {7,    0.0625, 5, 0.014, 0.2, 0.005, 0, 0.225, 3.333, 0, 0.081, 0, 0.3, 3.333, 0, 0.156, 2, 0.07, 0.3}                 //STD930
        };

        private double[][] RST3000900Anal = new double[][]
        {
        //Ref eq to passport
        new double[] {1,    0.075, 16, 0.087, 0.075, 0.005, 0, 0.25, 8, 0, 0.475, 0,  0.3, 8, 0, 0.525, 2, 3.1, 18.75},                               //STD924
        new double[] {7,    0.075, 5, 0.026, 0.2, 0.005, 0, 0.25, 3.333, 0, 0.106, 0, 0.3, 3.333, 0, 0.156, 2, 0.07, 0.3}                           //STD930
        };


        private double[][] R2600T264DS = new double[][]
        {
        new double[] {0.01, 0.10,   4, 0.005, 0.25,  0.005, 0.14,  0.14, 1000, 0.14, 0.14, 1.1,   1.1, 1000, 1.1,   1.1, 2, 0.025},        //ST264, 10:1 DS
        new double[] {0.04, 0.10,  10, 0.008, 0.15,  0.005, 0.084, 0.140,1000, 0.084,0.14, 0.276, 0.276, 1000, 0.276, 0.276, 2, 0.01},       //ST264, 25:1 DS
        new double[] {0.16, 0.075, 15, 0.016, 0.15,  0.005, 0.056, 0.091,1000, 0.056,0.091,0.16,  0.16,  1000, 0.16,  0.16,  2, 0.005},      //ST264, 100:1 DS
        new double[] {0.4,  0.075, 15, 0.04,  0.15,  0.005, 0.056, 0.091,1000, 0.056,0.091,0.08,  0.08,  1000, 0.08,  0.08,  2, 0.005},      //ST264, 100:1 DS
        new double[] {0.65, 0.075, 15, 0.065, 0.15,  0.005, 0.056, 0.091,1000, 0.056,0.091,0.08,  0.08,  1000, 0.08,  0.08,  2, 0.005},      //ST264, 400:1 DS
        new double[] {1.6,  0.075, 15, 0.16,  0.15,  0.005, 0.056, 0.091,1000, 0.056,0.091,0.08,  0.08,  1000, 0.08,  0.08,  2, 0.005},      //ST264, 400:1 DS
        new double[] {6,  0.075,   15, 0.6,   0.15,  0.005, 0.056, 0.091,1000, 0.056,0.091,0.08,  0.08,  1000, 0.08,  0.08,  2, 0.005}       //ST264, 1600:1 DS
        };

        private double[][] R2600T264DF = new double[][]
        {
        new double[] {0.04, 0.10,  10, 0.008, 0.15,  0.005, 0.084, 0.140,1000, 0.084,0.14, 0.276, 0.276, 1000, 0.276, 0.276, 2, 0.01},       //ST264, 25:1 DF
        new double[] {0.16, 0.075, 15, 0.016, 0.15,  0.005, 0.056, 0.091,1000, 0.056,0.091,0.16,  0.16,  1000, 0.16,  0.16,  2, 0.005},      //ST264, 100:1 DF
        new double[] {0.4,  0.075, 15, 0.04,  0.15,  0.005, 0.056, 0.091,1000, 0.056,0.091,0.08,  0.08,  1000, 0.08,  0.08,  2, 0.005},      //ST264, 100:1 DF
        new double[] {0.65, 0.075, 15, 0.065, 0.15,  0.005, 0.056, 0.091,1000, 0.056,0.091,0.08,  0.08,  1000, 0.08,  0.08,  2, 0.005},      //ST264, 400:1 DF
        new double[] {1.6,  0.075, 15, 0.16,  0.15,  0.005, 0.056, 0.091,1000, 0.056,0.091,0.08,  0.08,  1000, 0.08,  0.08,  2, 0.005}       //ST264, 400:1 DF
        };

        private double[][] R2600T264BS = new double[][]
        {
        new double[] {0.06,  0.075, 15, 0.006, 0.15,  0.005, 0.084, 0.140,1000, 0.084,0.14, 0.103, 0.103, 1000, 0.103, 0.103, 2},           //ST264, 10:1 BS
        new double[] {0.4,   0.075, 15, 0.04,  0.15,  0.005, 0.056, 0.091,1000, 0.056,0.091,0.103, 0.103, 1000, 0.103, 0.103, 2},           //ST264, 100:1 BS
        new double[] {2.5,   0.075, 15, 0.25,  0.15,  0.005, 0.056, 0.091,1000, 0.056,0.091,0.103, 0.103, 1000, 0.103, 0.103, 2},           //ST264, 400:1 BS
        new double[] {20,    0.075, 15, 2,     0.15,  0.005, 0.056, 0.091,1000, 0.056,0.091,0.103, 0.103, 1000, 0.103, 0.103, 2}           //ST264, 1600:1 BS
        };

        private double[][] R2600T265DS = new double[][]
        {
        new double[] {0.01, 0.04, 10, -0.009, 0.15, 0.001, 0.042, 0.07, 1000, 0.042, 0.07, 3.45,  3.45,   1000, 3.45,   3.45, 2},             //ST265, 10:1 DS
        new double[] {0.06, 0.04, 10, -0.004, 0.15, 0.001, 0.042, 0.07, 1000, 0.042, 0.07, 0.0345,0.0345, 1000, 0.0345, 0.0345, 2},           //ST265, 400:1 DS
        new double[] {0.4,  0.04, 10, 0.03,   0.15, 0.001, 0.042, 0.07, 1000, 0.042, 0.07, 0.0345,0.0345, 1000, 0.0345, 0.0345, 2},           //ST265, 400:1 DS
        new double[] {2.5,  0.04, 10, 0.24,   0.15, 0.001, 0.042, 0.07, 1000, 0.042, 0.07, 0.0345,0.0345, 1000, 0.0345, 0.0345, 2},           //ST265, 1600:1 DS
        new double[] {20,   0.04, 10, 1.99,   0.15, 0.001, 0.042, 0.07, 1000, 0.042, 0.07, 0.0345,0.0345, 1000, 0.0345, 0.0345, 2}            //ST265, 1600:1 DS
        };

        private double[][] R600T621D = new double[][]
        {
        new double[] {0.1, 0.1, 15, 0.0134, 0.25, 0.010, 0.1, 0.065, 1000, 0.1, 0.065, 0.12, 0.1, 1000, 0.12, 0.1, 2},       //610T
        new double[] {0.4, 0.1, 15, 0.0536, 0.25, 0.040, 0.1, 0.065, 1000, 0.1, 0.065, 0.12, 0.1, 1000, 0.12, 0.1, 2},       //610T
        new double[] {1.6, 0.1, 15, 0.2144, 0.25, 0.160, 0.1, 0.065, 1000, 0.1, 0.065, 0.12, 0.1, 1000, 0.12, 0.1, 2},        //610T
        new double[] {6,   0.1, 15, 0.8040, 0.25, 0.600, 0.1, 0.065, 1000, 0.1, 0.065, 0.12, 0.1, 1000, 0.12, 0.1, 2}        //610T
        };

        private double[][] RKSB = new double[][]
        {
        new double[] {0.07, 0.1, 15, 0.1, 0.75, 0.005, 0, 4.2952, 1000, 0, 4.2952, 0.0862, 0.06465, 1000, 0.0862, 0.06465, 2}       //681
        };

        private double[][] RKSC = new double[][]
        {
        new double[] {0.28, 0.1, 15, 0.1, 0.75, 0.005, 0, 2.9008, 1000, 0, 2.9008, 0.0862, 0.06465, 1000, 0.0862, 0.06465, 2},             //690
        new double[] {0.7,  0.1, 15, 0.1, 0.75, 0.005, 0, 2.9008, 1000, 0, 2.9008, 0.0862, 0.06465, 1000, 0.0862, 0.06465, 2},             //690
        new double[] {1.5,  0.1, 15, 0.1, 0.75, 0.005, 0, 2.9008, 1000, 0, 2.9008, 0.0862, 0.06465, 1000, 0.0862, 0.06465, 2},             //690
        new double[] {8,    0.1, 15, 0.1, 0.75, 0.005, 0, 2.9008, 1000, 0, 2.9008, 0.0862, 0.06465, 1000, 0.0862, 0.06465, 2},             //690
        new double[] {30,   0.1, 15, 0.1, 0.75, 0.005, 0, 2.9008, 1000, 0, 2.9008, 0.0862, 0.06465, 1000, 0.0862, 0.06465, 2}              //690
        };

        private double[][] R2010TC = new double[][]
        {
        new double[] {0.01, 0.075, 10, 0.274, 0.25, 0.005, 0.112, 0.112, 1000, 0.112, 0.112, 0.0345, 0.0345, 1000, 0.0345, 0.0345, 2},       //30TC
        new double[] {0.06, 0.075, 10, 0.274, 0.25, 0.005, 0.112, 0.112, 1000, 0.112, 0.112, 0.0345, 0.0345, 1000, 0.0345, 0.0345, 2},       //30TC
        new double[] {0.4,  0.075, 10, 0.274, 0.25, 0.005, 0.112, 0.112, 1000, 0.112, 0.112, 0.0345, 0.0345, 1000, 0.0345, 0.0345, 2},       //30TC
        new double[] {2.5,  0.075, 10, 0.274, 0.25, 0.005, 0.112, 0.112, 1000, 0.112, 0.112, 0.0345, 0.0345, 1000, 0.0345, 0.0345, 2},       //30TC
        new double[] {20,   0.075, 10, 0.274, 0.25, 0.005, 0.112, 0.112, 1000, 0.112, 0.112, 0.0345, 0.0345, 1000, 0.0345, 0.0345, 2}        //30TC
        };

        private double[][] RIDP10Analogue = new double[][]
        {                                                                                   //Foxboro Smar
        new double[] {0.075, 0.2, 14.9, 0.11, 0.05, 0.005, 0.18, 0.15, 1000, 0.18, 0.15, 0.6,  0.15, 1000, 0.6,  0.15, 2, 0.0067, 0.3},     //U:1, A
        new double[] {0.5,   0.2, 20,   0.15, 0.05, 0.005, 0.03, 0.20, 1000, 0.03, 0.2,  0.1,  0.125,1000, 0.1,  0.125,2, 0.005,  0.25},     //U:2, B
        new double[] {2.1,   0.2, 14.9, 0.381,0.05, 0.005, 0.03, 0.20, 1000, 0.03, 0.2,  0.1,  0.125,1000, 0.1,  0.125,2, 0.0067, 0.25},     //U:3, C
        new double[] {21,    0.2, 14.9, 2.914,0.05, 0.005, 0.05, 0.18, 1000, 0.05, 0.18, 1,    0.125,1000, 1,    0.125,2, 0.0067, 0.25}      //U:4, D
        };


        private double[][] RIDP10Fieldbus = new double[][]
        {                                                                                   //Foxboro Smar

        new double[] {0.075, 0.09, 10, 0.06025, 0.05, 0.005, 0.18, 0.025, 1000, 0.18, 0.025, 0.6,  0.15, 1000, 0.6,  0.15, 2, 0.055, 0.3},   //U:1, A   Original: 0.5475. Un-Series'd.
        new double[] {0.5,   0.05,10,   0.05,   0.05, 0.005, 0.03, 0.06, 1000,  0.03, 0.06, 0.1,  0.125,1000, 0.1,  0.125,2, 0.015,  0.25},  //U:2, B   Original: 0.0653. Un-Series'd.
        new double[] {2.1,   0.05,10,   0.162,  0.05, 0.005, 0.03, 0.06, 1000,  0.03, 0.06, 0.1,  0.125,1000, 0.1,  0.125,2, 0.015,  0.25},  //U:3, C   Original: 0.2193. Un-Series'd.
        new double[] {21,    0.05,10,   1.485,  0.05, 0.005, 0.05, 0.045,1000,  0.05, 0.045,1,    0.125,1000, 1,    0.125,2, 0.015,  0.25}   //U:4, D   Original: 1.5617. Un-Series'd.
        };

        private double[][] RIDP10HART = new double[][]
        {                                                                                   //Foxboro Smar
        new double[] {0.075, 0.1, 10, 0.07, 0.05, 0.005, 0.18, 0.025, 1000, 0.18, 0.025, 0.7,  0.075, 1000, 0.7,  0.075, 2, 0.065},   //U:1, A  Original: 0.6297. Un-Series'd.
        new double[] {0.5,   0.06,10,   0.06,   0.05, 0.005, 0.03, 0.06, 1000,  0.03, 0.06, 0.1,  0.075, 1000, 0.1,  0.075, 2, 0.025},  //U:2, B  Original: 0.0654. Un-Series'd.
        new double[] {2.1,   0.06,10,   0.172,  0.05, 0.005, 0.03, 0.06, 1000,  0.03, 0.06, 0.1,  0.075, 1000, 0.1,  0.075, 2, 0.025},  //U:3, C  Original: 0.2324. Un-Series'd.
        new double[] {21,    0.06,10,   1.495,  0.05, 0.005, 0.05, 0.045,1000,  0.05, 0.045,1,    0.075, 1000, 1,    0.075, 2, 0.025}   //U:4, D  Original: 1.6571. Un-Series'd.
        };

        private double[][] RIDP25 = new double[][]
        {                                                                                   //Foxboro Smar
        new double[] {0.5,   0.05,80,   0.00625,0.02, 0.005, 0.03, 0.06, 1000,  0.03, 0.06, 0.07, 0.05, 1000, 0.07, 0.05, 2},             //FPQP25L, FPQP25B
        new double[] {2.5,   0.05,80,   0.03125,0.02, 0.005, 0.03, 0.06, 1000,  0.03, 0.06, 0.02, 0.05, 1000, 0.02, 0.05, 2}              //FPQP25L, FPQP25B
        };

        private double[][] RIDP50 = new double[][]
        {                                                                                   //Foxboro Smar
        new double[] {0.5,   0.025,10,  0.025, 0.02, 0.005, 0.015, 0.03,  1000, 0.015, 0.03, 0.07, 0.05, 1000, 0.07, 0.05, 2},             //FPQP50L, FPQP50B
        new double[] {2.5,   0.025,10,  0.041, 0.02, 0.005, 0.015, 0.03,  1000, 0.015, 0.03, 0.02, 0.05, 1000, 0.02, 0.05, 2}             //FPQP50L, FPQP50B
        };

        private double[][] RAPT3100 = new double[][]
        {
        new double[] {0.075, 0.075, 10, 0.0325, 0.625, 0.005,  0.019, 0.125,  10, 0.025, 0.125, 0.1, 0.1, 1000, 0.1, 0.1,  2},              //APT3100
        new double[] {0.373, 0.075, 10, 0.0623, 0.625, 0.005,  0.019, 0.125,  10, 0.025, 0.125, 0.1, 0.1, 1000, 0.1, 0.1,  2},              //APT3100
        new double[] {1.865, 0.075, 10, 0.2115, 0.625, 0.005,  0.019, 0.125,  10, 0.025, 0.125, 0.1, 0.1, 1000, 0.1, 0.1,  2},              //APT3100
        new double[] {6.9,   0.075, 10, 0.715,  0.625, 0.005,  0.019, 0.125,  10, 0.025, 0.125, 0.1, 0.1, 1000, 0.1, 0.1,  2},              //APT3100
        new double[] {21,    0.075, 10, 2.125,  0.625, 0.005,  0.019, 0.125,  10, 0.025, 0.125, 0.1, 0.1, 1000, 0.1, 0.1,  2}               //APT3100
        //Uadcres = (0.125+0.025)/span
        };

        private double[][] RAPT3700 = new double[][]
        {
        new double[] {0.075, 0.075, 10, 0.0325,0.5, 0.005,  0.019, 0.125,  10, 0.025, 0.125, 0.1, 0.1, 1000, 0.1, 0.1,  2},              //APT3700
        new double[] {0.373, 0.075, 10, 0.0623, 0.5, 0.005,  0.019, 0.125,  10, 0.025, 0.125, 0.1, 0.1, 1000, 0.1, 0.1,  2},              //APT3700
        new double[] {1.865, 0.075, 10, 0.2115, 0.5, 0.005,  0.019, 0.125,  10, 0.025, 0.125, 0.1, 0.1, 1000, 0.1, 0.1,  2},              //APT3700
        new double[] {6.9,   0.075, 10, 0.715,  0.5, 0.005,  0.019, 0.125,  10, 0.025, 0.125, 0.1, 0.1, 1000, 0.1, 0.1,  2},              //APT3700
        new double[] {21,    0.075, 10, 2.125,  0.5, 0.005,  0.019, 0.125,  10, 0.025, 0.125, 0.1, 0.1, 1000, 0.1, 0.1,  2}               //APT3700
        //Uadcres = (0.125+0.025)/span
        };

        private double[][] RASK800 = new double[][]
        {
        new double[] {0.06, 0.1, 10, 0.056, 0.5, 0.005, 0.14, 0.14, 1000, 0.14, 0.14, 0.14,  0.069,  1000, 0.14,  0.069,  2},                 //ASK800
        new double[] {0.4,  0.1, 10, 0.09,  0.5, 0.005, 0.14, 0.14, 1000, 0.14, 0.14, 0.14,  0.069,  1000, 0.14,  0.069,  2},                 //ASK800
        new double[] {2.5,  0.1, 10, 0.3,   0.5, 0.005, 0.14, 0.14, 1000, 0.14, 0.14, 0.14,  0.069,  1000, 0.14,  0.069,  2},                 //ASK800
        new double[] {16,   0.1, 10, 1.65,  0.5, 0.005, 0.14, 0.14, 1000, 0.14, 0.14, 0.345, 0.517,  1000, 0.345, 0.517, 2},                 //ASK800
        new double[] {40,   0.1, 10, 4.05,  0.5, 0.005, 0.14, 0.14, 1000, 0.14, 0.14, 0.345, 0.517,  1000, 0.345, 0.517, 2}                  //ASK800
        //U83 was 0.02 on sheet but audit revealed "Here is the point: Uadcres = (max (0.9 inH2O/span; 0.3% span)/span" - 900/40000, 900/10000, 900/1100
        //so 0.14 is our number taking into account ASK800 is S1 50 MW not uselessly S2 100MW
        };

        private double[][] R4301 = new double[][]
        {
        //v1.4 data
                                                                                                    //These only prepublished for BL-002 rev01 020618    Ref Op: Add 4301
        new double[] {0.05, 0.075, 10, 0.0375, 0.25, 0.005, 0.07, 0.210, 1000, 0.07, 0.210, 0.410, 0.100, 1000, 0.410, 0.100, 2},        //Span 0.054 - 0.58 mH2O
        new double[] {0.5,  0.075, 10, 0.0375, 0.25, 0.005, 0.028, 0.140, 1000, 0.028, 0.140, 0.100, 0.100, 1000, 0.100, 0.100, 2},
        new double[] {2.5,  0.075, 10, 0.0377, 0.25, 0.005, 0.028, 0.140, 1000, 0.028, 0.140, 0.100, 0.100, 1000, 0.100, 0.100, 2},
        new double[] {25,   0.075, 10, 0.0394, 0.25, 0.005, 0.028, 0.140, 1000, 0.028, 0.140, 0.100, 0.100, 1000, 0.100, 0.100, 2}         //Span 0.25 - 3.5 barA
        };

        private double[][] R4301HP = new double[][]
        {
        new double[] {0.5,   0.075, 10, 0.0375, 0.25, 0.005, 0.028, 0.140, 1000, 0.028, 0.140, 0.100, 0.100, 1000, 0.100, 0.100, 2},
        new double[] {2.5,   0.075, 10, 0.0377, 0.25, 0.005, 0.028, 0.140, 1000, 0.028, 0.140, 0.100, 0.100, 1000, 0.100, 0.100, 2},
        new double[] {25,    0.075, 10, 0.0394, 0.25, 0.005, 0.028, 0.140, 1000, 0.028, 0.140, 0.100, 0.100, 1000, 0.100, 0.100, 2},
        new double[] {250,   0.1, 10,   0,      0.25, 0.005, 0.028, 0.140, 1000, 0.028, 0.140, 0.100, 0.100, 1000, 0.100, 0.100, 2}
        };

        private double[][] RFCXAIII = new double[][]
        {

        //v1.5 data
                                                                                                                                        //These only prepublished for BL-002 rev01 020618    Ref Op: Add FCXAIII
        //The Ufst figure has been added to both TM sets for both diff and gauge pressure.

           //Tested Spec Data Code        URL (bar)    Ref Acc high span (% span)    Ref Acc change span (URL:span)     Ref Acc low span (% span)       Drift/60 months(bar) TM:1    Drift/60 months(bar) TM:2     Power Supply effect per V (% span)    TM:1 Amb temp effect (bar/20K)     TM:1 Amb temp effect (%span)     TM:1                TM:1               TM:1               TM:1                TM:1        TM:2 Amb temp effect (bar/20K)  TM:2 Amb temp effect(%span)    TM:2               TM:2    TM:2      TM:1       TM:2                                     
                  
        new double[] {0.01, 0.1,  10, 0.299, 0.1,  0.005, 0, 5.130,  1000, 0, 5.130, 6.9,    	  0,  1000, 6.9,   0,	2, 0.05,  0.15,    0.1 },               //0-10MPa FKC11
        new double[] {0.06, 0.1,  10, 0.299, 0.1,  0.005, 0, 5.130,  1000, 0, 5.130, 0.431, 	  0,  1000, 0.431, 0, 2, 0.05,  0.15,    0.1 },               //0-60MPa FKC11
        new double[] {0.32, 0.065,10, 0.264, 0.05, 0.005, 0, 0.718,  1000, 0, 0.718, 0.035,	  0,  1000, 0.035, 0, 2, 0.015, 0.095,   0.0125 },            //0-0.32MPa       FKC22, FKC23, FKC48, FKC49, FKC25 & FKC26 
        new double[] {1.3,  0.065,10, 0.264, 0.05, 0.005, 0, 0.718,  1000, 0, 0.718, 0.035,	  0,  1000, 0.035, 0, 2, 0.015, 0.095,   0.0125 },            //0-1.3MPa        FKC22, FKC23, FKC48 & FKC49 
        new double[] {5,    0.065,10, 0.264, 0.05, 0.005, 0, 0.718,  1000, 0, 0.718, 0.035,	  0,  1000, 0.035, 0, 2, 0.015, 0.095,   0.0125 },            //0-5MPa          FKC22. FKC23, FKC48, FKC49, FKC25 & FKC26 
        new double[] {0.32, 0.065,10, 0.264, 0.05, 0.005, 0, 0.718,  1000, 0, 0.718, 0.035,	  0,  1000, 0.035, 0, 2, 0.015, 0.095,   0.0125 },            //0-0.32MPa       FKC33, FKC35 & FKC43 
        new double[] {1.3,  0.065,10, 0.264, 0.05, 0.005, 0, 0.718,  1000, 0, 0.718, 0.035,	  0,  1000, 0.035, 0, 2, 0.015, 0.095,   0.0125 },            //0-1.3MPa        FKC33, FKC35 & FKC43 
        new double[] {5,    0.065,10, 0.264, 0.05, 0.005, 0, 0.718,  1000, 0, 0.718, 0.035,	  0,  1000, 0.035, 0, 2, 0.015, 0.095,   0.0125 },            //0-5MPa          FKC33, FKC35, FKC36, FKC45 & FKC46 
        new double[] {30,   0.065,10, 0.264, 0.05, 0.005, 0, 0.718,  1000, 0, 0.718, 0.035,	  0,  1000, 0.035, 0, 2, 0.015, 0.095,   0.0125 },            //0-30MPa         FKC33, FKC35, FKC36, FKC45 & FKC46 
        new double[] {0.32, 0.065,10, 0.264, 0.05, 0.005, 0, 0.718,  1000, 0, 0.718, 0.2,	      0,  1000, 0.2,   0, 2, 0.015, 0.095,   0.0125 },            //0-0.32MPa       FKC38  
        new double[] {1.3,  0.065,10, 0.264, 0.05, 0.005, 0, 0.718,  1000, 0, 0.718, 0.2,	      0,  1000, 0.2,   0, 2, 0.015, 0.095,   0.0125 },            //0-1.3MPa        FKC38
        new double[] {5,    0.065,10, 0.264, 0.05, 0.005, 0, 0.718,  1000, 0, 0.718, 0.2,	      0,  1000, 0.2,   0, 2, 0.015, 0.095,   0.0125 },            //0-5MPa          FKC38
        new double[] {30,   0.065,10, 0.264, 0.05, 0.005, 0, 0.718,  1000, 0, 0.718, 0.2,	      0,  1000, 0.2,   0, 2, 0.015, 0.095,   0.0125 },            //0-30MPa         FKC38
        new double[] {200,   0.1, 4,  50.05, 0.05, 0.005, 0, 0.718,  1000, 0, 0.718, 0.2,	      0,  1000, 0.2,   0, 2, 0,     0.095,   0.0125 }            //10-200MPa       FKC48 & FKC49

        };

        private double[][] RFCXHA = new double[][]
        {
        //v1.5 data
                                                                                                     //These only prepublished for BL-002 rev01 020618    Ref Op: Add FCXHA
        //The Ufst figure has been added to both TM sets for both diff and gauge pressure. 
        //The GULV boolean is one with which to row oars.  c.8 is true for all models presented here.

           //Tested Spec Data Code        URL (bar)    Ref Acc high span (% span)   Ref Acc change span (URL:span)     Ref Acc low span (% span)   Drift/60 months (bar) TM:1 Drift/60 months (bar) TM:2   Power Supply effect per V (% span)       TM:1 Amb temp effect (bar/20K)     TM:1 Amb temp effect (%span)     TM:1                TM:1               TM:1               TM:1                TM:1        TM:2 Amb temp effect (bar/20K)  TM:2 Amb temp effect(%span)    TM:2               TM:2               TM:2               TM:2        LRV Max Adjustment    URV Max Adjustment      Confidence      Ufst TM:1      Ufst TM:2                                     
                  
        new double[] {0.01, 0.1,  10, 0.299, 0.1,  0.005, 0,   5.130, 1000, 0, 5.130, 6.9,    0,  1000, 6.9,   0,  2, 0.05,  0.15,    0.1 },        //0-10MPa FKC11
        new double[] {0.06, 0.1,  10, 0.299, 0.1,  0.005, 0,   5.130, 1000, 0, 5.130, 0.431,  0,  1000, 0.431, 0,  2, 0.05,  0.15,    0.1 },        //0-60MPa FKC11
        new double[] {0.32, 0.04, 10, 0.264, 0.05, 0.005, 0,   0.718, 1000, 0, 0.718, 0.035,  0,  1000, 0.035, 0,  2, 0.015, 0.095,   0.0125 },     //0-0.32MPa       FKC22, FKC23, FKC48, FKC49, FKC25 & FKC26 
        new double[] {1.3,  0.04, 10, 0.264, 0.05, 0.005, 0,   0.718, 1000, 0, 0.718, 0.035,  0,  1000, 0.035, 0,  2, 0.015, 0.095,   0.0125 },     //0-1.3MPa        FKC22, FKC23, FKC48 & FKC49 
        new double[] {5,    0.04, 10, 0.264, 0.05, 0.005, 0,   0.718, 1000, 0, 0.718, 0.035,  0,  1000, 0.035, 0,  2, 0.015, 0.095,   0.0125 },     //0-5MPa          FKC22. FKC23, FKC48, FKC49, FKC25 & FKC26 
        new double[] {0.32, 0.04, 10, 0.264, 0.05, 0.005, 0,   0.718, 1000, 0, 0.718, 0.035,  0,  1000, 0.035, 0,  2, 0.015, 0.095,   0.0125 },     //0-0.32MPa       FKC33, FKC35 & FKC43 
        new double[] {1.3,  0.04, 10, 0.264, 0.05, 0.005, 0,   0.718, 1000, 0, 0.718, 0.035,  0,  1000, 0.035, 0,  2, 0.015, 0.095,   0.0125 },     //0-1.3MPa        FKC33, FKC35 & FKC43 
        new double[] {5,    0.04, 10, 0.264, 0.05, 0.005, 0,   0.718, 1000, 0, 0.718, 0.035,  0,  1000, 0.035, 0,  2, 0.015, 0.095,   0.0125 },     //0-5MPa          FKC33, FKC35, FKC36, FKC45 & FKC46 
        new double[] {30,   0.04, 10, 0.264, 0.05, 0.005, 0,   0.718, 1000, 0, 0.718, 0.035,  0,  1000, 0.035, 0,  2, 0.015, 0.095,   0.0125 },     //0-30MPa         FKC33, FKC35, FKC36, FKC45 & FKC46 
        new double[] {0.32, 0.04, 10, 0.264, 0.05, 0.005, 0,   0.718, 1000, 0, 0.718, 0.2,    0,  1000, 0.2,   0,  2, 0.015, 0.095,   0.0125 },     //0-0.32MPa       FKC38  
        new double[] {1.3,  0.04, 10, 0.264, 0.05, 0.005, 0,   0.718, 1000, 0, 0.718, 0.2,    0,  1000, 0.2,   0,  2, 0.015, 0.095,   0.0125 },     //0-1.3MPa        FKC38
        new double[] {5,    0.04, 10, 0.264, 0.05, 0.005, 0,   0.718, 1000, 0, 0.718, 0.2,    0,  1000, 0.2,   0,  2, 0.015, 0.095,   0.0125 },     //0-5MPa          FKC38
        new double[] {30,   0.04, 10, 0.264, 0.05, 0.005, 0,   0.718, 1000, 0, 0.718, 0.2,    0,  1000, 0.2,   0,  2, 0.015, 0.095,   0.0125 },     //0-30MPa         FKC38
        new double[] {200,  0.1,  4,  50.05, 0.05, 0.005, 0,   0.718, 1000, 0, 0.718, 0.2,	   0,  1000, 0.2,   0,  2, 0,     0.095,   0.0125 }     //10-200MPa       FKC48 & FKC49

        };

        private double[][] RSST1505DP = new double[][]
        {
        new double[] {1, 0.065, 10, 0.115, 0.5, 0.005, 0.020, 0.070, 1000, 0.020, 0.070, 0.028, 0.100, 1000, 0.028, 0.100, 2, 100},          //SST1505DP
        new double[] {5, 0.065, 5, 1.015, 0.5, 0.005, 0.015, 0.070, 1000, 0.015, 0.070, 0.028, 0.100, 1000, 0.028, 0.100, 2, 1000}          //SST1505DP
        };
        #endregion

        #region Constructor

        public BL002()
        {
            UncertaintyRef = "BL-002";
            Title = CalcTitle;
            Revision = CalcRevision;
            // en-GB parsing reads the constant day-first, independent of the machine culture.
            LastModified = DateTime.Parse(CalcLastModified, new CultureInfo("en-GB", false));

            OptionsTitle = "Transmitter";

            UpdateInputTablesMethod = UpdateInputTable;
            UpdateOutputTableMetod = UpdateOutputTable;

            // Both tables are filled once at construction and later through the delegates set just
            // above.
            UpdateInputTable();
            UpdateOutputTable();
        }

        #endregion

        #region Methods

        protected override void InitOptionGroups()
        {
            var uncertaintyGroup = AddOptionGroup(OptionGroupType.Radio, "Uncertainty", true);
            uncertaintyGroup.AddOption("Calculated", true, true);
            uncertaintyGroup.AddOption("User", false, true, "User entered");

            // Signal
            var signalGroup = AddOptionGroup(OptionGroupType.Radio, "Signal", false);
            digitalOption = signalGroup.AddOption("Digital", true, true);
            analogueOption = signalGroup.AddOption("Analogue", false, true);

            // Manufacturers
            ManufacturerOptions = AddOptionGroup(OptionGroupType.Radio, "Manufacturer", false);
            ABBOption = ManufacturerOptions.AddOption("ABB", false, true);
            AutrolOption = ManufacturerOptions.AddOption("Autrol", false, true);
            FoxboroOption = ManufacturerOptions.AddOption("Foxboro", false, true);
            FujiOption = ManufacturerOptions.AddOption("Fuji", false, true);
            HartmannBraunOption = ManufacturerOptions.AddOption("HB", false, true, "Hartmann & Braun");
            HoneywellOption = ManufacturerOptions.AddOption("Honeywell", false, true);
            RosemountOption = ManufacturerOptions.AddOption("Rosemount", true, true);
            SolartronISAOption = ManufacturerOptions.AddOption("SolISA", false, true, "Solartron ISA");
            SolartronMobOption = ManufacturerOptions.AddOption("SolMob", false, true, "Solatron Mobrey");
            YokogawaOption = ManufacturerOptions.AddOption("Yokogawa", false, true);
            UnspecifiedOption = ManufacturerOptions.AddOption("Unspecified", false, true);

            // Rosemount
            RosemountModels = AddOptionGroup(OptionGroupType.Radio, "RosemountModels", "Model", false);
            Rosemount_3051CD = RosemountModels.AddDataOption("3051CD", true, true, R3051CD);
            Rosemount_3051SCD = RosemountModels.AddDataOption("3051SCD", "3051S_CD", false, true, R3051SCD);
            Rosemount_3051L = RosemountModels.AddDataOption("3051L", false, true, R3051L);
            Rosemount_1151DPSmart = RosemountModels.AddDataOption("1151DPS", "1151DP Smart", false, true, R1151DPSmart);
            Rosemount_1151DPAna = RosemountModels.AddDataOption("1151DPA", "1151DP Analogue", false, true, R1151DPAnalogue);
            Rosemount_1151HPSmart = RosemountModels.AddDataOption("1151HPS", "1151HP Smart", false, true, R1151HPSmart);
            Rosemount_1151HPAna = RosemountModels.AddDataOption("1151HPA", "1151HP Analogue", false, true, R1151HPAnalogue);
            Rosemount_3095M = RosemountModels.AddDataOption("3095M", false, true, R3095M);
            Rosemount_2051CD = RosemountModels.AddDataOption("2051CD", false, true, R2051CD);
            Rosemount_2051L = RosemountModels.AddDataOption("2051L", false, true, R2051L);
            Rosemount_DVS205 = RosemountModels.AddDataOption("DVS205", false, true, RDVS205);

            // Yokogawa
            YokogawaModels = AddOptionGroup(OptionGroupType.Radio, "YokogawaModels", "Model", false);
            Yokogawa_EJA110A = YokogawaModels.AddDataOption("EJA110A", true, true, REJA110A);
            Yokogawa_EJA118W = YokogawaModels.AddDataOption("EJA118W", false, true, REJA118W);
            Yokogawa_EJA130A = YokogawaModels.AddDataOption("EJA130A", false, true, REJA130A);
            Yokogawa_EJX110A = YokogawaModels.AddDataOption("EJX110A", false, true, REJX110A);
            Yokogawa_EJX130A = YokogawaModels.AddDataOption("EJX130A", false, true, REJX130A);
            Yokogawa_EJX210A = YokogawaModels.AddDataOption("EJX210A", false, true, REJX210A);
            Yokogawa_EJX910A = YokogawaModels.AddDataOption("EJX910A", false, true, REJX910A);
            Yokogawa_EJX930A = YokogawaModels.AddDataOption("EJX930A", false, true, REJX930A);
            Yokogawa_EJA110E = YokogawaModels.AddDataOption("EJA110E", false, true, REJA110E);


            // Honeywell
            HoneywellModels = AddOptionGroup(OptionGroupType.Radio, "HoneywellModels", "Model", false);
            Honeywell_ST3000100Dig = HoneywellModels.AddDataOption("ST100D", "ST3000/100 Digital", true, true, RST3000100Dig);
            Honeywell_ST3000100Ana = HoneywellModels.AddDataOption("ST100A", "ST3000/100 Analogue", false, true, RST3000100Anal);
            Honeywell_ST3000900Dig = HoneywellModels.AddDataOption("ST900D", "ST3000/900 Digital", false, true, RST3000900Dig);
            Honeywell_ST3000900Ana = HoneywellModels.AddDataOption("ST900A", "ST3000/900 Analogue", false, true, RST3000900Anal);
            
            //ABB
            ABBModels = AddOptionGroup(OptionGroupType.Radio, "ABBModels", "Model", false);
            ABB_2600T264DS = ABBModels.AddDataOption("2600T264DS", "2600T/264DS", true, true, R2600T264DS);
            ABB_2600T264DF = ABBModels.AddDataOption("2600T264DF", "2600T/264DF", false, true, R2600T264DF);
            ABB_2600T264BS = ABBModels.AddDataOption("2600T264BS", "2600T/264BS", false, true, R2600T264BS);
            ABB_2600T265DS = ABBModels.AddDataOption("2600T265DS", "2600T/265DS", false, true, R2600T265DS);
            ABB_600T621D = ABBModels.AddDataOption("600T621D", "600T/621D", false, true, R600T621D);
            ABB_KSB = ABBModels.AddDataOption("KSB", "K-SB", false, true, RKSB);
            ABB_KSC = ABBModels.AddDataOption("KSC", "K-SC", false, true, RKSC);
            ABB_2010TC = ABBModels.AddDataOption("2010TC", false, true, R2010TC);


            //Foxboro
            FoxboroModels = AddOptionGroup(OptionGroupType.Radio, "FoxboroModels", "Model", false);
            Foxboro_IDP10Ana = FoxboroModels.AddDataOption("IDP10A", "IDP10 Analogue", true, true, RIDP10Analogue);
            Foxboro_IDP10Field = FoxboroModels.AddDataOption("IDP10F", "IDP10 Fieldbus", false, true, RIDP10Fieldbus);
            Foxboro_IDP10Hart = FoxboroModels.AddDataOption("IDP10H", "IDP10 HART", false, true, RIDP10HART);
            Foxboro_IDP25 = FoxboroModels.AddDataOption("IDP25", false, true, RIDP25);
            Foxboro_IDP50 = FoxboroModels.AddDataOption("IDP50", false, true, RIDP50);

            //Autrol
            AutrolModels = AddOptionGroup(OptionGroupType.Radio, "AutrolModels", "Model", false);
            Autrol_APT3100 = AutrolModels.AddDataOption("APT3100", true, true, RAPT3100);
            Autrol_APT3700 = AutrolModels.AddDataOption("APT3700", false, true, RAPT3700);
            
            //Hartmann Braun
            HartmannBraunModels = AddOptionGroup(OptionGroupType.Radio, "HBModels", "Model", false);
            Hartmann_ASK800 = HartmannBraunModels.AddDataOption("ASK800", true, true, RASK800); //Special - URV max = 2xURL not % order


            //Solatron Mobrey
            SolartronMobModels = AddOptionGroup(OptionGroupType.Radio, "SolMobModels", "Model", false);
            SolartronMob_4301 = SolartronMobModels.AddDataOption("4301", true, true, R4301);
            SolartronMob_4301HP = SolartronMobModels.AddDataOption("4301HP", false, true, R4301HP);

            //Fuji
            FujiModels = AddOptionGroup(OptionGroupType.Radio, "FujiModels", "Model", false);
            Fuji_FCXAIII = FujiModels.AddDataOption("FCXAIII", "FCX-AIII", true, true, RFCXAIII);
            Fuji_FCXAIIIHighAcc = FujiModels.AddDataOption("FCXAIIIHA", "FCX-AIII High Acc", false, true, RFCXHA);

            //Solartron ISA
            SolartronISAModels = AddOptionGroup(OptionGroupType.Radio, "SolISAModels", "Model", false);
            SolatronISA_SST1505DP = SolartronISAModels.AddDataOption("SST1505DP", true, true, RSST1505DP);


            // The option order in each range group is the row index into the matching data table,
            // through GetRangeIndex. Reordering or inserting options shifts every lookup.
            Rosemount_3051CDRanges = AddOptionGroup(OptionGroupType.Radio, "3051CD_Ranges", "Range", false);
            Rosemount_3051CDRanges.AddOption("0", false, true);                            // Range 1 in ruby
            Rosemount_3051CDRanges.AddOption("1", false, true);                            // Range 2 in ruby
            Rosemount_3051CDRanges.AddOption("2", true, true);                             // Range 3 in ruby
            Rosemount_3051CDRanges.AddOption("3", false, true);                            // Range 4 in ruby
            Rosemount_3051CDRanges.AddOption("4", false, true);                            // Range 5 in ruby
            Rosemount_3051CDRanges.AddOption("H2", false, true, "High Acc 2");             // Range 6 in ruby
            Rosemount_3051CDRanges.AddOption("H3", false, true, "High Acc 3");             // Range 7 in ruby
            Rosemount_3051CDRanges.AddOption("H4", false, true, "High Acc 4");             // Range 8 in ruby

            Rosemount_3051SCDRanges = AddOptionGroup(OptionGroupType.Radio, "3051SCD_Ranges", "Range", false);
            Rosemount_3051SCDRanges.AddOption("C0", true, true, "Classic 0");               // Range 1 in ruby
            Rosemount_3051SCDRanges.AddOption("C1", false, true, "Classic 1");              // Range 2 in ruby
            Rosemount_3051SCDRanges.AddOption("C2", false, true, "Classic 2");              // Range 3 in ruby
            Rosemount_3051SCDRanges.AddOption("C3", false, true, "Classic 3");              // Range 4 in ruby
            Rosemount_3051SCDRanges.AddOption("C4", false, true, "Classic 4");              // Range 5 in ruby
            Rosemount_3051SCDRanges.AddOption("U0", false, true, "Ultra 0");                // Range 6 in ruby
            Rosemount_3051SCDRanges.AddOption("U1", false, true, "Ultra 1");                // Range 7 in ruby
            Rosemount_3051SCDRanges.AddOption("U2", false, true, "Ultra 2");                // Range 8 in ruby
            Rosemount_3051SCDRanges.AddOption("U3", false, true, "Ultra 3");                // Range 9 in ruby
            Rosemount_3051SCDRanges.AddOption("U4", false, true, "Ultra 4");                // Range 10 in ruby
            Rosemount_3051SCDRanges.AddOption("UF2", false, true, "Ultra for flow 2");      // Range 11 in ruby
            Rosemount_3051SCDRanges.AddOption("UF3", false, true, "Ultra for flow 3");      // Range 12 in ruby

            Rosemount_3051LRanges = AddOptionGroup(OptionGroupType.Radio, "3051L_Ranges", "Range", false);
            Rosemount_3051LRanges.AddOption("2", true, true);                              // Range 1 in ruby
            Rosemount_3051LRanges.AddOption("3", false, true);                             // Range 2 in ruby
            Rosemount_3051LRanges.AddOption("4", false, true);                             // Range 3 in ruby

            Rosemount_1151DPSmartRanges = AddOptionGroup(OptionGroupType.Radio, "1151DPSmart_Ranges", "Range", false);
            Rosemount_1151DPSmartRanges.AddOption("3", true, true);                        // Range 1 in ruby
            Rosemount_1151DPSmartRanges.AddOption("4", false, true);                       // Range 2 in ruby
            Rosemount_1151DPSmartRanges.AddOption("5", false, true);                       // Range 3 in ruby
            Rosemount_1151DPSmartRanges.AddOption("6", false, true);                       // Range 4 in ruby

            Rosemount_1151DPAnaRanges = AddOptionGroup(OptionGroupType.Radio, "1151DPAna_Ranges", "Range", false);
            Rosemount_1151DPAnaRanges.AddOption("3", true, true);                          // Range 1 in ruby
            Rosemount_1151DPAnaRanges.AddOption("4", false, true);                         // Range 2 in ruby
            Rosemount_1151DPAnaRanges.AddOption("5", false, true);                         // Range 3 in ruby
            Rosemount_1151DPAnaRanges.AddOption("6", false, true);                         // Range 4 in ruby

            Rosemount_1151HPSmartRanges = AddOptionGroup(OptionGroupType.Radio, "1151HPSmart_Ranges", "Range", false);
            Rosemount_1151HPSmartRanges.AddOption("3", true, true);                        // Range 1 in ruby
            Rosemount_1151HPSmartRanges.AddOption("4", false, true);                       // Range 2 in ruby
            Rosemount_1151HPSmartRanges.AddOption("5", false, true);                       // Range 3 in ruby
            Rosemount_1151HPSmartRanges.AddOption("6", false, true);                       // Range 4 in ruby

            Rosemount_1151HPAnaRanges = AddOptionGroup(OptionGroupType.Radio, "1151HPAna_Ranges", "Range", false);
            Rosemount_1151HPAnaRanges.AddOption("3", true, true);                          // Range 1 in ruby
            Rosemount_1151HPAnaRanges.AddOption("4", false, true);                         // Range 2 in ruby
            Rosemount_1151HPAnaRanges.AddOption("5", false, true);                         // Range 3 in ruby
            Rosemount_1151HPAnaRanges.AddOption("6", false, true);                         // Range 4 in ruby

            Rosemount_3095MRanges = AddOptionGroup(OptionGroupType.Radio, "3095M_Ranges", "Range", false);
            Rosemount_3095MRanges.AddOption("1", true, true);                              // Range 1 in ruby
            Rosemount_3095MRanges.AddOption("2", false, true);                             // Range 2 in ruby
            Rosemount_3095MRanges.AddOption("3", false, true);                             // Range 3 in ruby
            Rosemount_3095MRanges.AddOption("UF2", false, true, "Ultra for flow 2");       // Range 4 in ruby
            Rosemount_3095MRanges.AddOption("UF3", false, true, "Ultra for flow 3");       // Range 5 in ruby

            Rosemount_2051CDRanges = AddOptionGroup(OptionGroupType.Radio, "2051CD_Ranges", "Range", false);
            Rosemount_2051CDRanges.AddOption("1", true, true);                              // Range 1 in ruby
            Rosemount_2051CDRanges.AddOption("2", false, true);                             // Range 2 in ruby
            Rosemount_2051CDRanges.AddOption("3", false, true);                             // Range 3 in ruby
            Rosemount_2051CDRanges.AddOption("4", false, true);                             // Range 4 in ruby
            Rosemount_2051CDRanges.AddOption("5", false, true);                             // Range 5 in ruby
            Rosemount_2051CDRanges.AddOption("H2", false, true, "High Acc 2");              // Range 6 in ruby
            Rosemount_2051CDRanges.AddOption("H3", false, true, "High Acc 3");              // Range 7 in ruby
            Rosemount_2051CDRanges.AddOption("H4", false, true, "High Acc 4");              // Range 8 in ruby
            Rosemount_2051CDRanges.AddOption("H5", false, true, "High Acc 5");              // Range 9 in ruby

            Rosemount_2051LRanges = AddOptionGroup(OptionGroupType.Radio, "2051L_Ranges", "Range", false);
            Rosemount_2051LRanges.AddOption("2", true, true);                              // Range 1 in ruby
            Rosemount_2051LRanges.AddOption("3", false, true);                             // Range 2 in ruby
            Rosemount_2051LRanges.AddOption("4", false, true);                             // Range 3 in ruby           

            Rosemount_DVS205Ranges = AddOptionGroup(OptionGroupType.Radio, "DVS205_Ranges", "Range", false);
            Rosemount_DVS205Ranges.AddOption("205E622m", true, true, "205E (622 mbar)");        // Range 1 in ruby
            Rosemount_DVS205Ranges.AddOption("205E25", false, true, "205E (2.5 bar)");          // Range 2 in ruby
            Rosemount_DVS205Ranges.AddOption("205P622m", false, true, "205P (622 mbar)");       // Range 3 in ruby
            Rosemount_DVS205Ranges.AddOption("205P25", false, true, "205P (2.5 bar)");          // Range 4 in ruby


            Yokogawa_EJA110ARanges = AddOptionGroup(OptionGroupType.Radio, "EJA110A_Ranges", "Range", false);
            Yokogawa_EJA110ARanges.AddOption("L", true, true, "Capsule L");              // Range 1 in ruby
            Yokogawa_EJA110ARanges.AddOption("M", false, true, "Capsule M");             // Range 2 in ruby
            Yokogawa_EJA110ARanges.AddOption("H", false, true, "Capsule H");             // Range 3 in ruby

            Yokogawa_EJA118WRanges = AddOptionGroup(OptionGroupType.Radio, "EJA118W_Ranges", "Range", false);
            Yokogawa_EJA118WRanges.AddOption("MS", true, true, "Capsule M (Steel)");              // Range 1 in ruby
            Yokogawa_EJA118WRanges.AddOption("HS", false, true, "Capsule H (Steel)");             // Range 2 in ruby
            Yokogawa_EJA118WRanges.AddOption("MH", false, true, "Capsule M (Hastelloy)");         // Range 3 in ruby
            Yokogawa_EJA118WRanges.AddOption("HH", false, true, "Capsule H (Hastelloy)");         // Range 4 in ruby
            Yokogawa_EJA118WRanges.AddOption("MTan", false, true, "Capsule M (Tantalum)");        // Range 5 in ruby
            Yokogawa_EJA118WRanges.AddOption("HTan", false, true, "Capsule H (Tantalum)");        // Range 6 in ruby
            Yokogawa_EJA118WRanges.AddOption("MTit", false, true, "Capsule M (Titanium)");        // Range 7 in ruby
            Yokogawa_EJA118WRanges.AddOption("HTit", false, true, "Capsule H (Titanium)");        // Range 8 in ruby

            Yokogawa_EJA130ARanges = AddOptionGroup(OptionGroupType.Radio, "EJA130A_Ranges", "Range", false);
            Yokogawa_EJA130ARanges.AddOption("M", true, true, "Capsule M");              // Range 1 in ruby
            Yokogawa_EJA130ARanges.AddOption("H", false, true, "Capsule H");             // Range 2 in ruby

            Yokogawa_EJX110ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX110A_Ranges", "Range", false);
            Yokogawa_EJX110ARanges.AddOption("L", true, true, "Capsule L");              // Range 1 in ruby
            Yokogawa_EJX110ARanges.AddOption("M", false, true, "Capsule M");             // Range 2 in ruby
            Yokogawa_EJX110ARanges.AddOption("H", false, true, "Capsule H");             // Range 3 in ruby
            Yokogawa_EJX110ARanges.AddOption("F", false, true, "Capsule F");             // Range 4 in ruby
            Yokogawa_EJX110ARanges.AddOption("V", false, true, "Capsule V");             // Range 5 in ruby

            Yokogawa_EJX130ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX130A_Ranges", "Range", false);
            Yokogawa_EJX130ARanges.AddOption("M", true, true, "Capsule M");              // Range 1 in ruby
            Yokogawa_EJX130ARanges.AddOption("H", false, true, "Capsule H");             // Range 2 in ruby

            Yokogawa_EJX210ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX210A_Ranges", "Range", false);
            Yokogawa_EJX210ARanges.AddOption("M", true, true, "Capsule M");              // Range 1 in ruby
            Yokogawa_EJX210ARanges.AddOption("H", false, true, "Capsule H");             // Range 2 in ruby

            Yokogawa_EJX910ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX910A_Ranges", "Range", false);
            Yokogawa_EJX910ARanges.AddOption("L", true, true);                             // Range 1 in ruby
            Yokogawa_EJX910ARanges.AddOption("M", false, true);                            // Range 2 in ruby
            Yokogawa_EJX910ARanges.AddOption("H", false, true);                            // Range 3 in ruby

            Yokogawa_EJX930ARanges = AddOptionGroup(OptionGroupType.Radio, "EJX930A_Ranges", "Range", false);
            Yokogawa_EJX930ARanges.AddOption("M", true, true);                             // Range 2 in ruby
            Yokogawa_EJX930ARanges.AddOption("H", false, true);                            // Range 3 in ruby

            Yokogawa_EJA110ERanges = AddOptionGroup(OptionGroupType.Radio, "EJA110E_Ranges", "Range", false);
            Yokogawa_EJA110ERanges.AddOption("F", true, true);                             // Range 1 in ruby
            Yokogawa_EJA110ERanges.AddOption("M", false, true);                            // Range 2 in ruby
            Yokogawa_EJA110ERanges.AddOption("H", false, true);                            // Range 3 in ruby
            Yokogawa_EJA110ERanges.AddOption("V", false, true);                            // Range 4 in ruby

            Honeywell_ST3000100DigRanges = AddOptionGroup(OptionGroupType.Radio, "ST3000100Dig_Ranges", "Range", false);
            Honeywell_ST3000100DigRanges.AddOption("STD120", true, true);                  // Range 1 in ruby
            Honeywell_ST3000100DigRanges.AddOption("STD125", false, true);                 // Range 2 in ruby
            Honeywell_ST3000100DigRanges.AddOption("STD130", false, true);                 // Range 3 in ruby
            Honeywell_ST3000100DigRanges.AddOption("STD120H", false, true, "STD120 High Acc");   // Range 4 in ruby

            Honeywell_ST3000100AnaRanges = AddOptionGroup(OptionGroupType.Radio, "ST3000100Ana_Ranges", "Range", false);
            Honeywell_ST3000100AnaRanges.AddOption("STD120", true, true);                  // Range 1 in ruby
            Honeywell_ST3000100AnaRanges.AddOption("STD125", false, true);                 // Range 2 in ruby
            Honeywell_ST3000100AnaRanges.AddOption("STD130", false, true);                 // Range 3 in ruby
            Honeywell_ST3000100AnaRanges.AddOption("STD120H", false, true, "STD120 High Acc"); // Range 4 in ruby

            Honeywell_ST3000900DigRanges = AddOptionGroup(OptionGroupType.Radio, "ST3000900Dig_Ranges", "Range", false);
            Honeywell_ST3000900DigRanges.AddOption("STD924", true, true);                 // Range 1 in ruby
            Honeywell_ST3000900DigRanges.AddOption("STD930", false, true);                // Range 2 in ruby

            Honeywell_ST3000900AnaRanges = AddOptionGroup(OptionGroupType.Radio, "ST3000900Ana_Ranges", "Range", false);
            Honeywell_ST3000900AnaRanges.AddOption("STD924", true, true);                // Range 1 in ruby
            Honeywell_ST3000900AnaRanges.AddOption("STD930", false, true);                // Range 2 in ruby

            ABB_2600T264DSRanges = AddOptionGroup(OptionGroupType.Radio, "2600T264DS_Ranges", "Range", false);
            ABB_2600T264DSRanges.AddOption("A", true, true);                              // Range 1 in ruby
            ABB_2600T264DSRanges.AddOption("B", false, true);                             // Range 2 in ruby
            ABB_2600T264DSRanges.AddOption("E", false, true);                             // Range 3 in ruby
            ABB_2600T264DSRanges.AddOption("F", false, true);                             // Range 4 in ruby
            ABB_2600T264DSRanges.AddOption("G", false, true);                             // Range 5 in ruby
            ABB_2600T264DSRanges.AddOption("H", false, true);                             // Range 6 in ruby
            ABB_2600T264DSRanges.AddOption("M", false, true);                             // Range 7 in ruby

            ABB_2600T264DFRanges = AddOptionGroup(OptionGroupType.Radio, "2600T264DF_Ranges", "Range", false);
            ABB_2600T264DFRanges.AddOption("B", true, true);                              // Range 1 in ruby
            ABB_2600T264DFRanges.AddOption("E", false, true);                             // Range 2 in ruby
            ABB_2600T264DFRanges.AddOption("F", false, true);                             // Range 3 in ruby
            ABB_2600T264DFRanges.AddOption("G", false, true);                             // Range 4 in ruby
            ABB_2600T264DFRanges.AddOption("H", false, true);                             // Range 5 in ruby

            ABB_2600T264BSRanges = AddOptionGroup(OptionGroupType.Radio, "2600T264BS_Ranges", "Range", false);
            ABB_2600T264BSRanges.AddOption("C", true, true);                              // Range 1 in ruby
            ABB_2600T264BSRanges.AddOption("F", false, true);                             // Range 2 in ruby
            ABB_2600T264BSRanges.AddOption("L", false, true);                             // Range 3 in ruby
            ABB_2600T264BSRanges.AddOption("N", false, true);                             // Range 4 in ruby

            ABB_2600T265DSRanges = AddOptionGroup(OptionGroupType.Radio, "2600T265DS_Ranges", "Range", false);
            ABB_2600T265DSRanges.AddOption("A", true, true);                              // Range 1 in ruby
            ABB_2600T265DSRanges.AddOption("C", false, true);                             // Range 2 in ruby
            ABB_2600T265DSRanges.AddOption("F", false, true);                             // Range 3 in ruby
            ABB_2600T265DSRanges.AddOption("L", false, true);                             // Range 4 in ruby
            ABB_2600T265DSRanges.AddOption("N", false, true);                             // Range 5 in ruby

            ABB_600T621DRanges = AddOptionGroup(OptionGroupType.Radio, "600T621D_Ranges", "Range", false);
            ABB_600T621DRanges.AddOption("B", true, true);                                  // Range 1 in ruby
            ABB_600T621DRanges.AddOption("C", false, true);                                 // Range 2 in ruby
            ABB_600T621DRanges.AddOption("D", false, true);                                 // Range 3 in ruby
            ABB_600T621DRanges.AddOption("E", false, true);                                 // Range 4 in ruby

            ABB_KSBRanges = AddOptionGroup(OptionGroupType.Radio, "KSB_Ranges", "Range", false);
            ABB_KSBRanges.AddOption("H", true, true);                                     // Range 1 in ruby

            ABB_KSCRanges = AddOptionGroup(OptionGroupType.Radio, "KSC_Ranges", "Range", false);
            ABB_KSCRanges.AddOption("K", true, true);                                     // Range 1 in ruby
            ABB_KSCRanges.AddOption("L", false, true);                                    // Range 2 in ruby
            ABB_KSCRanges.AddOption("M", false, true);                                    // Range 3 in ruby
            ABB_KSCRanges.AddOption("N", false, true);                                    // Range 4 in ruby
            ABB_KSCRanges.AddOption("P", false, true);                                    // Range 5 in ruby

            ABB_2010TCRanges = AddOptionGroup(OptionGroupType.Radio, "2010TC_Ranges", "Range", false);
            ABB_2010TCRanges.AddOption("A", true, true);                                  // Range 1 in ruby
            ABB_2010TCRanges.AddOption("B", false, true);                                 // Range 2 in ruby
            ABB_2010TCRanges.AddOption("C", false, true);                                 // Range 3 in ruby
            ABB_2010TCRanges.AddOption("D", false, true);                                 // Range 4 in ruby
            ABB_2010TCRanges.AddOption("E", false, true);                                 // Range 5 in ruby

            Foxboro_IDP10AnaRanges = AddOptionGroup(OptionGroupType.Radio, "IDP10Ana_Ranges", "Range", false);
            Foxboro_IDP10AnaRanges.AddOption("A", true, true);                      // Range 1 in ruby
            Foxboro_IDP10AnaRanges.AddOption("B", false, true);                     // Range 2 in ruby
            Foxboro_IDP10AnaRanges.AddOption("C", false, true);                     // Range 3 in ruby
            Foxboro_IDP10AnaRanges.AddOption("D", false, true);                     // Range 4 in ruby

            Foxboro_IDP10FieldRanges = AddOptionGroup(OptionGroupType.Radio, "IDP10Field_Ranges", "Range", false);
            Foxboro_IDP10FieldRanges.AddOption("A", true, true);                    // Range 1 in ruby
            Foxboro_IDP10FieldRanges.AddOption("B", false, true);                   // Range 2 in ruby
            Foxboro_IDP10FieldRanges.AddOption("C", false, true);                   // Range 3 in ruby
            Foxboro_IDP10FieldRanges.AddOption("D", false, true);                   // Range 4 in ruby

            Foxboro_IDP10HartRanges = AddOptionGroup(OptionGroupType.Radio, "IDP10Hart_Ranges", "Range", false);
            Foxboro_IDP10HartRanges.AddOption("A", true, true);                    // Range 1 in ruby
            Foxboro_IDP10HartRanges.AddOption("B", false, true);                   // Range 2 in ruby
            Foxboro_IDP10HartRanges.AddOption("C", false, true);                   // Range 3 in ruby
            Foxboro_IDP10HartRanges.AddOption("D", false, true);                   // Range 4 in ruby

            Foxboro_IDP25Ranges = AddOptionGroup(OptionGroupType.Radio, "IDP25_Ranges", "Range", false);
            Foxboro_IDP25Ranges.AddOption("B", true, true);                          // Range 1 in ruby
            Foxboro_IDP25Ranges.AddOption("C", false, true);                         // Range 3 in ruby

            Foxboro_IDP50Ranges = AddOptionGroup(OptionGroupType.Radio, "IDP50_Ranges", "Range", false);
            Foxboro_IDP50Ranges.AddOption("B", true, true);                          // Range 1 in ruby
            Foxboro_IDP50Ranges.AddOption("C", false, true);                         // Range 3 in ruby

            Autrol_APT3100Ranges = AddOptionGroup(OptionGroupType.Radio, "APT3100_Ranges", "Range", false);
            Autrol_APT3100Ranges.AddOption("3", true, true);                        // Range 1 in ruby
            Autrol_APT3100Ranges.AddOption("4", false, true);                       // Range 2 in ruby
            Autrol_APT3100Ranges.AddOption("5", false, true);                       // Range 3 in ruby
            Autrol_APT3100Ranges.AddOption("6", false, true);                       // Range 4 in ruby
            Autrol_APT3100Ranges.AddOption("7", false, true);                       // Range 5 in ruby

            Autrol_APT3700Ranges = AddOptionGroup(OptionGroupType.Radio, "APT3700_Ranges", "Range", false);
            Autrol_APT3700Ranges.AddOption("3", true, true);                        // Range 1 in ruby
            Autrol_APT3700Ranges.AddOption("4", false, true);                       // Range 2 in ruby
            Autrol_APT3700Ranges.AddOption("5", false, true);                       // Range 3 in ruby
            Autrol_APT3700Ranges.AddOption("6", false, true);                       // Range 4 in ruby
            Autrol_APT3700Ranges.AddOption("7", false, true);                       // Range 5 in ruby

            Hartmann_ASK800Ranges = AddOptionGroup(OptionGroupType.Radio, "ASK800_Ranges", "Range", false);
            Hartmann_ASK800Ranges.AddOption("1", true, true);                            // Range 1 in ruby
            Hartmann_ASK800Ranges.AddOption("2", false, true);                           // Range 2 in ruby
            Hartmann_ASK800Ranges.AddOption("3", false, true);                           // Range 3 in ruby
            Hartmann_ASK800Ranges.AddOption("4", false, true);                           // Range 4 in ruby
            Hartmann_ASK800Ranges.AddOption("5", false, true);                           // Range 5 in ruby

            SolartronMob_4301Ranges = AddOptionGroup(OptionGroupType.Radio, "4301_Ranges", "Range", false);
            SolartronMob_4301Ranges.AddOption("1", true, true);                          // Range 1 in ruby
            SolartronMob_4301Ranges.AddOption("2", false, true);                         // Range 2 in ruby
            SolartronMob_4301Ranges.AddOption("3", false, true);                         // Range 3 in ruby
            SolartronMob_4301Ranges.AddOption("4", false, true);                         // Range 4 in ruby

            SolartronMob_4301HPRanges = AddOptionGroup(OptionGroupType.Radio, "4301HP_Ranges", "Range", false);
            SolartronMob_4301HPRanges.AddOption("2", true, true);                        // Range 1 in ruby
            SolartronMob_4301HPRanges.AddOption("3", false, true);                       // Range 2 in ruby
            SolartronMob_4301HPRanges.AddOption("4", false, true);                       // Range 3 in ruby
            SolartronMob_4301HPRanges.AddOption("5", false, true);                       // Range 4 in ruby

            Fuji_FCXAIIIRanges = AddOptionGroup(OptionGroupType.Radio, "FCXAIII_Ranges", "Range", false);
            Fuji_FCXAIIIRanges.AddOption("FKC11", true, true, "FKC-11");                 // Range 1 in ruby
            Fuji_FCXAIIIRanges.AddOption("FKC22", false, true, "FKC-22");                // Range 2 in ruby
            Fuji_FCXAIIIRanges.AddOption("FKC23", false, true, "FKC-23");                // Range 3 in ruby
            Fuji_FCXAIIIRanges.AddOption("FKC25", false, true, "FKC-25");                // Range 4 in ruby
            Fuji_FCXAIIIRanges.AddOption("FKC26", false, true, "FKC-26");                // Range 5 in ruby
            Fuji_FCXAIIIRanges.AddOption("FKC33", false, true, "FKC-33");                // Range 6 in ruby
            Fuji_FCXAIIIRanges.AddOption("FKC35", false, true, "FKC-35");                // Range 7 in ruby
            Fuji_FCXAIIIRanges.AddOption("FKC36", false, true, "FKC-36");                // Range 8 in ruby
            Fuji_FCXAIIIRanges.AddOption("FKC38", false, true, "FKC-38");                // Range 9 in ruby
            Fuji_FCXAIIIRanges.AddOption("FKC43", false, true, "FKC-43");                // Range 10 in ruby
            Fuji_FCXAIIIRanges.AddOption("FKC45", false, true, "FKC-45");                // Range 11 in ruby
            Fuji_FCXAIIIRanges.AddOption("FKC46", false, true, "FKC-46");                // Range 12 in ruby
            Fuji_FCXAIIIRanges.AddOption("FKC48", false, true, "FKC-48");                // Range 13 in ruby
            Fuji_FCXAIIIRanges.AddOption("FKC49", false, true, "FKC-49");                // Range 14 in ruby
            
            Fuji_FCXAIIIHighAccRanges = AddOptionGroup(OptionGroupType.Radio, "FCXAIIIHighAcc_Ranges", "Range", false);
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC11", true, true, "FKC-11");          // Range 1 in ruby
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC22", false, true, "FKC-22");         // Range 2 in ruby
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC23", false, true, "FKC-23");         // Range 3 in ruby
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC25", false, true, "FKC-25");         // Range 4 in ruby
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC26", false, true, "FKC-26");         // Range 5 in ruby
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC33", false, true, "FKC-33");         // Range 6 in ruby
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC35", false, true, "FKC-35");         // Range 7 in ruby
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC36", false, true, "FKC-36");         // Range 8 in ruby
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC38", false, true, "FKC-38");         // Range 9 in ruby
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC43", false, true, "FKC-43");         // Range 10 in ruby
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC45", false, true, "FKC-45");         // Range 11 in ruby
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC46", false, true, "FKC-46");         // Range 12 in ruby
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC48", false, true, "FKC-48");         // Range 13 in ruby
            Fuji_FCXAIIIHighAccRanges.AddOption("FKC49", false, true, "FKC-49");         // Range 14 in ruby

            SolatronISA_SST1505DPRanges = AddOptionGroup(OptionGroupType.Radio, "SST1505DP_Ranges", "Range", false);
            SolatronISA_SST1505DPRanges.AddOption("M", true, true);                      // Range 1 in ruby
            SolatronISA_SST1505DPRanges.AddOption("H", false, true);                     // Range 2 in ruby
        }

        protected override void InitInputs()
        {
            kfactor = AddInput("Inputs", "KFactor", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            diffPressureInput = AddInput("Inputs", "DiffPressure", "Differential pressure", 500, true, new UTPressureU(), PressureUUnits.Pa);

            AddInput("Inputs", "Inputs", "Span", "Span", 500, false, new UTPressureU(), PressureUUnits.Pa, () => SpanMessage());
            AddInput("Inputs", "Inputs", "RefUnc", "Calibration uncertainty", 0.1, false, new UTFactor(), FactorUnits.PerCent, () => "(of reading)").WarningSeverity = WarningSeverity.Information;
            AddInput("Inputs", "Inputs", "CalTol", "Calibration tolerance", 0.25, false, new UTFactor(), FactorUnits.PerCent, () => "(of span)").WarningSeverity = WarningSeverity.Information;
            AddInput("Inputs", "CalInt", "Calibration interval", 12, false, new UTInterval(), IntervalUnits.Month);
            AddInput("Inputs", "Pressure", 50, false, new UTPressureU(), PressureUUnits.bar);
            AddInput("Inputs", "CalPress", "Calibration pressure", 30, false, new UTPressureU(), PressureUUnits.bar);
            AddInput("Inputs", "TempDiff", "ΔT ambient", 10, false, new UTTemperatureDifference(), TemperatureDifferenceUnits.Celcius);
            AddInput("Inputs", "VoltDiff", "Voltage difference", 5, false, new UTVoltage(), VoltageUnits.V);
            AddInput("Inputs", "Inputs", "Urestol", "Detector resistor tolerance", 0, false, new UTFactor(), FactorUnits.PerCent, () => "(of reading)").WarningSeverity = WarningSeverity.Information;
            AddInput("Inputs", "Inputs", "Uadcres", "ADC resolution", 0, false, new UTFactor(), FactorUnits.PerCent, () => "(of span)").WarningSeverity = WarningSeverity.Information;
            AddInput("Inputs", "U_DP", "Expanded uncertainty in differential pressure (k = 2)", 1, false, new UTPressureU(), PressureUUnits.Pa);

            AddInput("Transmitter", "URL", "Upper range limit", 4, false, new UTPressureU(), PressureUUnits.bar);
            AddInput("Transmitter", "Ref_Acc_Hspan", "Reference accuracy (% Span)", 0.04, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Transmitter", "Drift", "Drift (% URL/year)", 0.1, false, new UTFactor(), FactorUnits.PerCent);  
            AddInput("Transmitter", "Volt_eff", "Voltage effect (% span/V)", 0.005, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Transmitter", "Amb_temp_eff_span", "Ambient temperature effect (% span/°C)", 0.04, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Transmitter", "Stat_P_eff_span", "Static pressure effect (% span/bar)", 0.075, false, new UTFactor(), FactorUnits.PerCent);
            AddInput("Transmitter", "Conf", "Coverage factor (k)", 2, false, new UTScalar(), ScalarUnits.Scalar);
            
        }

        protected override void InitConstants()
        {
        }

        protected override void InitIntermediates()
        {
            AddIntermediate("Calculation Parameters", "Differential pressure", () => { return diffPressureInput.InputUnit; }, true, new UTPressureU(), PressureUUnits.Pa);
            AddIntermediate("Calculation Parameters", "Calculation Parameters", "Span", "Span", () => { return GetInput("Span").InputUnit; }, false, new UTPressureU(), PressureUUnits.Pa, () => SpanMessage());
            AddIntermediate("Calculation Parameters", "URL", "Upper range limit", () => { return AlteredRow()[0] * 100000; }, false, new UTPressureU(), PressureUUnits.Pa);
        }

        protected override void InitOutputs()
        {
                AddOutput("Transmitter Data", "inuse[0]", "URL (bar)", () => { return AlteredRow()[0]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[1]", "Ref. Acc high span (% span)", () => { return AlteredRow()[1]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[2]", "Ref. Acc change span (URL:span)", () => { return AlteredRow()[2]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[3]", "Ref. Acc low span (% span)", () => { return AlteredRow()[3]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[4]", "Drift (60 months) (% URL)", () => { return AlteredRow()[4]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[5]", "Power supply effect per V (% span)", () => { return AlteredRow()[5]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[6]", "Amb temp effect /28C (% URL)", () => { return AlteredRow()[6]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[7]", "Amb temp effect /28C (% span)", () => { return AlteredRow()[7]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[8]", "Amb temp effect /28C (URL:span)", () => { return AlteredRow()[8]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[9]", "Amb temp effect /28C (% URL)", () => { return AlteredRow()[9]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[10]", "Amb temp effect /28C (% span)", () => { return AlteredRow()[10]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[11]", "Stat press eff. /1000psi (% URL)", () => { return AlteredRow()[11]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[12]", "Stat press eff. /1000psi (% span)", () => { return AlteredRow()[12]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[13]", "Stat press change span (URL:span)", () => { return AlteredRow()[13]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[14]", "Stat press eff. /1000psi (% URL)", () => { return AlteredRow()[14]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[15]", "Stat press eff. /1000psi (% span)", () => { return AlteredRow()[15]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[16]", "Confidence level (k)", () => { return AlteredRow()[16]; }, false, new UTScalar(), ScalarUnits.Scalar);


                // Columns 17 to 21 are model-specific and absent on many rows. Reading past the
                // row length throws.
                AddOutput("Transmitter Data", "inuse[17]", () => { return AlteredRow()[17]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[18]", () => { return AlteredRow()[18]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[19]", () => { return AlteredRow()[19]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[20]", () => { return AlteredRow()[20]; }, false, new UTScalar(), ScalarUnits.Scalar);
                AddOutput("Transmitter Data", "inuse[21]", () => { return AlteredRow()[21]; }, false, new UTScalar(), ScalarUnits.Scalar);


            _outputValuesWithUncertainties.Add(new OutputValuesWithUncertainties() 
                { 
                Value = AddOutput("Outputs", "DiffPressure", "Differential pressure", () => { return GetInput("DiffPressure").InputUnit; }, true, new UTPressureU(), PressureUUnits.Pa),
                AbsoluteUncertaintyStandard = AddOutput("Outputs", "StdAbsUnc", "Standard absolute uncertainty", () => { return CalculateOutputs()[0][2]; }, true, new UTPressureU(), PressureUUnits.Pa),
                AbsoluteUncertaintyExpanded = AddOutput("Outputs", "ExpAbsUnc", "Differential pressure", () => { return CalculateOutputs()[0][0]; }, true, new UTPressureU(), PressureUUnits.Pa),
                RelativeUncertaintyExpanded = AddOutput("Outputs", "ExpRelUnc", "Differential pressure", () => { return CalculateOutputs()[0][1]; }, true, new UTFactor(), FactorUnits.PerCent)
                });
        }

        protected override void InitActivations()
        {
  
            var uncertaintyGroup = GetOptionGroup("Uncertainty");

            var UncertaintyCalculated = uncertaintyGroup.GetOption("Calculated");
            UncertaintyCalculated.Activates(GetOptionGroup("Signal"));
            UncertaintyCalculated.Activates(ManufacturerOptions);
            UncertaintyCalculated.Activates(GetInput("Span"));
            UncertaintyCalculated.Activates(GetInput("RefUnc"));
            UncertaintyCalculated.Activates(GetInput("CalTol"));
            UncertaintyCalculated.Activates(GetInput("CalInt"));
            UncertaintyCalculated.Activates(GetInput("Pressure"));
            UncertaintyCalculated.Activates(GetInput("CalPress"));
            UncertaintyCalculated.Activates(GetInput("TempDiff"));
            UncertaintyCalculated.Activates(GetInput("VoltDiff"));

            uncertaintyGroup.GetOption("User").Activates(GetInput("U_DP"));

            // Resistor and ADC inputs matter only for analogue, where they add two more terms to
            // the budget.
            analogueOption.Activates(GetInput("Urestol"));          
            analogueOption.Activates(GetInput("Uadcres"));



            RosemountOption.Activates(RosemountModels);
            RosemountOption.Activates(GetIntermediate("URL"));
            Rosemount_3051CD.Activates(Rosemount_3051CDRanges);
            Rosemount_3051L.Activates(Rosemount_3051LRanges);
            Rosemount_3051SCD.Activates(Rosemount_3051SCDRanges);
            Rosemount_1151DPSmart.Activates(Rosemount_1151DPSmartRanges);
            Rosemount_1151DPAna.Activates(Rosemount_1151DPAnaRanges);
            Rosemount_1151HPSmart.Activates(Rosemount_1151HPSmartRanges);
            Rosemount_1151HPAna.Activates(Rosemount_1151HPAnaRanges);
            Rosemount_3095M.Activates(Rosemount_3095MRanges);
            Rosemount_2051CD.Activates(Rosemount_2051CDRanges);
            Rosemount_2051L.Activates(Rosemount_2051LRanges);
            Rosemount_DVS205.Activates(Rosemount_DVS205Ranges);


            YokogawaOption.Activates(YokogawaModels);
            YokogawaOption.Activates(GetIntermediate("URL"));
            Yokogawa_EJA110A.Activates(Yokogawa_EJA110ARanges);
            Yokogawa_EJA118W.Activates(Yokogawa_EJA118WRanges);
            Yokogawa_EJA130A.Activates(Yokogawa_EJA130ARanges);
            Yokogawa_EJX110A.Activates(Yokogawa_EJX110ARanges);
            Yokogawa_EJX130A.Activates(Yokogawa_EJX130ARanges);
            Yokogawa_EJX210A.Activates(Yokogawa_EJX210ARanges);
            Yokogawa_EJX910A.Activates(Yokogawa_EJX910ARanges);
            Yokogawa_EJX930A.Activates(Yokogawa_EJX930ARanges);
            Yokogawa_EJA110E.Activates(Yokogawa_EJA110ERanges);


            HoneywellOption.Activates(HoneywellModels);
            HoneywellOption.Activates(GetIntermediate("URL"));
            Honeywell_ST3000100Dig.Activates(Honeywell_ST3000100DigRanges);
            Honeywell_ST3000100Ana.Activates(Honeywell_ST3000100AnaRanges);
            Honeywell_ST3000900Dig.Activates(Honeywell_ST3000900DigRanges);
            Honeywell_ST3000900Ana.Activates(Honeywell_ST3000900AnaRanges);

            ABBOption.Activates(ABBModels);
            ABBOption.Activates(GetIntermediate("URL"));
            ABB_2600T264DS.Activates(ABB_2600T264DSRanges);
            ABB_2600T264DF.Activates(ABB_2600T264DFRanges);
            ABB_2600T264BS.Activates(ABB_2600T264BSRanges);
            ABB_2600T265DS.Activates(ABB_2600T265DSRanges);
            ABB_600T621D.Activates(ABB_600T621DRanges);
            ABB_KSB.Activates(ABB_KSBRanges);
            ABB_KSC.Activates(ABB_KSCRanges);
            ABB_2010TC.Activates(ABB_2010TCRanges);

            FoxboroOption.Activates(FoxboroModels);
            FoxboroOption.Activates(GetIntermediate("URL"));
            Foxboro_IDP10Ana.Activates(Foxboro_IDP10AnaRanges);
            Foxboro_IDP10Field.Activates(Foxboro_IDP10FieldRanges);
            Foxboro_IDP10Hart.Activates(Foxboro_IDP10HartRanges);
            Foxboro_IDP25.Activates(Foxboro_IDP25Ranges);
            Foxboro_IDP50.Activates(Foxboro_IDP50Ranges);


            AutrolOption.Activates(AutrolModels);
            AutrolOption.Activates(GetIntermediate("URL"));
            Autrol_APT3100.Activates(Autrol_APT3100Ranges);
            Autrol_APT3700.Activates(Autrol_APT3700Ranges);



            HartmannBraunOption.Activates(HartmannBraunModels);
            HartmannBraunOption.Activates(GetIntermediate("URL"));
            Hartmann_ASK800.Activates(Hartmann_ASK800Ranges);


            SolartronMobOption.Activates(SolartronMobModels);
            SolartronMobOption.Activates(GetIntermediate("URL"));
            SolartronMob_4301.Activates(SolartronMob_4301Ranges);
            SolartronMob_4301HP.Activates(SolartronMob_4301HPRanges);

            FujiOption.Activates(FujiModels);
            FujiOption.Activates(GetIntermediate("URL"));
            Fuji_FCXAIII.Activates(Fuji_FCXAIIIRanges);
            Fuji_FCXAIIIHighAcc.Activates(Fuji_FCXAIIIHighAccRanges);

            //Solartron ISA
            SolartronISAOption.Activates(SolartronISAModels);
            SolartronISAOption.Activates(GetIntermediate("URL"));
            SolatronISA_SST1505DP.Activates(SolatronISA_SST1505DPRanges);

            // Unspecified activates the manual transmitter inputs that GetRowFromTable reads in
            // place of a table row.
            UnspecifiedOption.Activates(GetInput("URL"));
            UnspecifiedOption.Activates(GetInput("Ref_Acc_Hspan"));
            UnspecifiedOption.Activates(GetInput("Drift"));
            UnspecifiedOption.Activates(GetInput("Volt_eff"));
            UnspecifiedOption.Activates(GetInput("Amb_temp_eff_span"));
            UnspecifiedOption.Activates(GetInput("Stat_P_eff_span"));
            UnspecifiedOption.Activates(GetInput("Conf"));
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The URL comes from column 0 of the altered row, in bar. With no row, the URL is 0 and
        /// any positive span triggers the message.
        /// </summary>
        private string SpanMessage()
        {
            var alteredRow = AlteredRow();
            if (GetInput("Span").InputUnit[PressureUUnits.bar] > alteredRow[0])
                return "Span is greater than upper range limit";

            return string.Empty;
        }

        /// <summary>
        /// Row 0 is { expanded, relative, standard, then each component }, and row 1 is the divisor
        /// list used for the table. In User mode only the first three entries exist: U_DP, U_DP/Δp
        /// and U_DP/k.
        /// </summary>
        private double[][] CalculateOutputs()
        {
            if (GetOptionGroup("Uncertainty").GetOption("User").BoolValue)
            {
                double userVal = GetInput("U_DP").InputUnit;
                return new double[][] { new double[] { userVal, userVal / diffPressureInput.InputUnit, userVal / kfactor.InputUnit } };
            }


            double[] inuse = AlteredRow();

            int signal = 0;
            if (analogueOption.BoolValue)
                signal = 1;

            double deltaP = GetInput("DiffPressure").InputUnit;
            double span = GetInput("Span").InputUnit;
            double P = GetInput("Pressure").InputUnit;
            double deltaPstat = GetInput("Pressure").InputUnit - GetInput("CalPress").InputUnit;
            double deltaT = GetInput("TempDiff").InputUnit;
            double deltaV = GetInput("VoltDiff").InputUnit;
            double cal_int = GetInput("CalInt").InputUnit;
            double Ucalref = GetInput("RefUnc").InputUnit;
            double Ucaltol = GetInput("CalTol").InputUnit;
            double Urestol = GetInput("Urestol").InputUnit;
            double Uadcres = GetInput("Uadcres").InputUnit;

            
            // Only 3051S ranges at indexes 10 and 11, the UF rows, switch Fun_PT_Unc to the
            // differential-pressure-based accuracy and temperature terms.
            bool isRosemountClassicOrUltra = false;
            if (RosemountOption.BoolValue && Rosemount_3051SCD.BoolValue)
            {
                var index = GetRangeIndex();
                if (index == 10 || index == 11) // range is either 11 or 12
                    isRosemountClassicOrUltra = true;
            }

            double confLevel = inuse[16];
            double[] PD_Div;
            // The five transmitter terms are divided by the row's confidence level. Calibration
            // reference uses 2 and tolerance uses √3. Analogue adds √3 for resistor and ADC. The
            // length must match the m_unc returned for the same signal.
            if (signal == 0)
            {
                PD_Div = new double[] { confLevel, confLevel, confLevel, confLevel, confLevel, 2, Math.Sqrt(3) };
            }
            else
            {
                PD_Div = new double[] { confLevel, confLevel, confLevel, confLevel, confLevel, 2, Math.Sqrt(3), Math.Sqrt(3), Math.Sqrt(3) };
            }
            double[] coeff = B001.Fun_sens(PD_Div);

            double[] m_unc;
            double[] expand_unc = Fun_PT_Unc(deltaP, P, span, deltaPstat, deltaT, deltaV, cal_int, Ucalref, Ucaltol, Urestol, Uadcres, PD_Div, coeff, inuse, kfactor.InputUnit, isRosemountClassicOrUltra, signal, out m_unc);
            double unc_U_pd = m_unc[0];
            double unc_U_ac = m_unc[1];
            double unc_U_ps = m_unc[2];
            double unc_U_temp = m_unc[3];
            double unc_U_stat = m_unc[4];
            double unc_cal = m_unc[5];
            double unc_tol = m_unc[6];
            double unc_res = 0;
            double unc_adc = 0;
            if (signal == 1)
            {
                unc_res = m_unc[7];
                unc_adc = m_unc[8];
            }

            return new double[][] { new double[] { expand_unc[0], expand_unc[1], expand_unc[2], unc_U_pd, unc_U_ac, unc_U_ps, unc_U_temp, unc_U_stat, unc_cal, unc_tol, unc_res, unc_adc }, PD_Div };
        }

        /// <summary>
        /// Falls back to an all-zero 21-element row when there is no table row, so outputs that
        /// read fixed columns still get a value.
        /// </summary>
        private double[] AlteredRow()
        {
            var row = GetRowFromTable();
            double[] ar = null;
            
            if (row != null)
            {
                ar = AlterRow(row);
            }

            if (row == null || ar == null)
                return new double[21];

            return ar;
        }

        /// <summary>
        /// Rewrites the selected table row for the current span, differential pressure and static
        /// pressure. Columns 17 and up are model-specific parameters used only here. The row must
        /// be a copy, because these writes would otherwise change the shared data tables. In this
        /// method spanPsi and P hold the span and the differential pressure in bar, not psi.
        /// </summary>
        private double[] AlterRow(double[] inuse)
        {
            if (inuse != null)
            {
                double deltaP = GetInput("DiffPressure").InputUnit;
                // P here is the differential pressure in bar, not the static pressure. The static
                // pressure is Pg.
                double P = GetInput("DiffPressure").InputUnit[PressureUUnits.bar];
                double Pg = GetInput("Pressure").InputUnit[PressureUUnits.bar];
                double span = GetInput("Span").InputUnit;
                double spanPsi = GetInput("Span").InputUnit[PressureUUnits.bar];
                if (RosemountOption.BoolValue)
                {
                    if (Rosemount_3051CD.BoolValue)
                    {
                        // Range index 0 uses a fixed 0.050 × turndown. The other ranges add column
                        // 17 to 0.005 × turndown. For example, URL 2.49 with a 0.5 bar span gives
                        // 0.015 + 0.005 × 4.98 = 0.0399.
                        int index = GetRangeIndex();
                        if (index == 0) // range 1
                            inuse[3] = 0.050 * (inuse[0] / spanPsi);
                        else
                            inuse[3] = inuse[17] + 0.005 * (inuse[0] / spanPsi);

                        #region Stat Press
                        if (index == 0) // range 1
                            inuse[11] = 1.25;
                        else if (index == 1) // range 2)
                            inuse[11] = 0.25;
                        else if (index == 4 || index == 7) // range 5 || range 8
                        {
                            // Above 138 bar static pressure the coefficient grows linearly. For
                            // example, Pg 200 gives 0.20 + 0.0029 × 62 = 0.3798.
                            if (Pg < 138)
                                inuse[11] = 0.10;
                            else
                                inuse[11] = 0.20 + 0.0029 * (Pg - 138);
                        }
                        else
                            inuse[11] = 0.05;

                        if (index == 0)
                            inuse[12] = 1.50 * (deltaP / span); // range 1
                        else if (index == 1)
                            inuse[12] = 0.4 * (deltaP / span); // range 2
                        else if (index == 4 || index == 7)
                            inuse[12] = 0.2;
                        else
                            inuse[12] = 0.1 * (deltaP / span);

                        inuse[14] = inuse[11];
                        // Range index 0 keeps the span coefficient in column 15 at one tenth of
                        // column 12. The other ranges use the same value in both columns.
                        if (index == 0) // range 1
                            inuse[15] = inuse[12] / 10.0;
                        else
                            inuse[15] = inuse[12];
                        #endregion
                    }
                    else if (Rosemount_3051SCD.BoolValue)
                    {
                        // Rows with a positive column 6 use the tabulated constants in columns
                        // 17/18. The UF rows have column 6 set to 0 and take the flow-specific
                        // formulas below, which scale with deltaP/span and with URL/P.
                        if (inuse[6] > 0) // NOT DP REF
                            inuse[3] = inuse[17] + inuse[18] * (inuse[0] / spanPsi);
                        else
                        {
                            // Static press effect percent span in, URL:span percent span out
                            inuse[1] = 0.04 * (deltaP / span);
                            inuse[3] = (0.04 + 0.0023 * (inuse[0] / P)) * (deltaP / span);
                            inuse[7] = 0.13 * (deltaP / span);
                            inuse[10] = (0.13 + 0.0187 * (inuse[0] / P)) * (deltaP / span);
                        }

                        // The case numbers are row indexes in R3051SCD and must follow the option
                        // order of Rosemount_3051SCDRanges.
                        switch (GetRangeIndex())
                        {
                            case 4:
                            case 9: // range 5 || range 10
                                if (Pg < 138)
                                    inuse[11] = 0.10;
                                else
                                    inuse[11] = 0.20 + 0.0029 * (Pg - 138);
                                break;

                            case 2:
                            case 3: // range 3 || range 4
                                if (Pg < 138)
                                    inuse[11] = 0.05;
                                else
                                    inuse[11] = 0.10 + 0.00145 * (Pg - 138);
                                break;

                            case 0:
                            case 5: // range 1 || range 6
                                inuse[11] = 1.25;
                                break;

                            case 1:
                            case 6: // range 2 || range 7
                                inuse[11] = 0.25;
                                break;

                            default: // 7, 8, 10, 11
                                if (Pg < 138)
                                    inuse[11] = 0.025;
                                else
                                    inuse[11] = 0.05 + 0.00145 * (Pg - 138);
                                break;
                        }

                        // A positive column 19 gives a static span effect proportional to
                        // deltaP/span. A row with 0 there falls back to a flat 0.2.
                        if (inuse[19] > 0) // NOT DP REF
                        {
                            // Static press effect percent span in, URL:span percent span out
                            inuse[12] = inuse[19] * (deltaP / span);
                        }
                        else
                        {
                            inuse[12] = 0.2;
                        }
                        inuse[14] = inuse[11];
                        inuse[15] = inuse[12];
                    }
                    else if (Rosemount_3051L.BoolValue)
                    {
                        inuse[3] = 0.025 + 0.005 * (inuse[0] / spanPsi);
                    }
                    else if (Rosemount_1151DPSmart.BoolValue)
                    {
                        // This can go negative for small turndowns. For example, a URL/span of 4
                        // gives 0.08 − 0.1 = −0.02.
                        inuse[3] = 0.020 * (inuse[0] / spanPsi) - 0.1;
                        inuse[12] = inuse[17] * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (Rosemount_1151DPAna.BoolValue)
                    {
                        inuse[12] = inuse[17] * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (Rosemount_1151HPSmart.BoolValue)
                    {
                        inuse[3] = 0.020 * (inuse[0] / spanPsi) - 0.1;
                        inuse[12] = 0.25 * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (Rosemount_1151HPAna.BoolValue)
                    {
                        inuse[12] = 0.25 * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (Rosemount_3095M.BoolValue)
                    {
                        if (inuse[6] > 0) // NOT DP REF
                            inuse[3] = 0.025 + 0.005 * (inuse[0] / spanPsi);
                        else
                        {
                            // Static press effect percent span in, URL:span percent span out
                            inuse[1] = 0.05 * (deltaP / span);
                            inuse[3] = (0.05 + 0.0145 * (inuse[0] / P)) * (deltaP / span);
                            inuse[7] = 0.13 * (deltaP / span);
                            inuse[10] = (0.05 + 0.0345 * (inuse[0] / P)) * (deltaP / span);
                        }
                    }
                    else if (Rosemount_2051CD.BoolValue)
                    {
                        inuse[3] = inuse[17] + 0.005 * inuse[0] / spanPsi;
                        var index = GetRangeIndex();
                        if (index == 3 || index == 4 || index == 7 || index == 8)
                        {
                            if (Pg < 138)
                                inuse[11] = 0.10;
                            else
                                inuse[11] = 0.20 + 0.0029 * (Pg - 138);
                        }

                        if (inuse[18] > 0) // NOT DP REF
                        {
                            inuse[12] = inuse[18] * (deltaP / span);
                        }
                        else
                        {
                            inuse[12] = 0.2;
                        }

                        inuse[14] = inuse[11];
                        inuse[15] = inuse[12];
                    }
                    else if (Rosemount_2051L.BoolValue)
                    {
                        inuse[3] = inuse[17] + 0.005 * inuse[0] / spanPsi;
                    }
                    else if (Rosemount_DVS205.BoolValue)
                    {
                        // A zero in column 3 marks a row with no low-span figure. It is replaced
                        // by NaN, so any result that needs it becomes NaN instead of silently
                        // zero.
                        if (inuse[3] > 0) // NOT DP REF
                            inuse[3] = 0.025 + 0.005 * inuse[0] / spanPsi;
                        else
                            inuse[3] = Double.NaN;
                    }

                }
                else if (YokogawaOption.BoolValue)
                {
                    if (Yokogawa_EJA110A.BoolValue)
                        inuse[3] = 0.015 + 0.05 * inuse[17] / spanPsi;
                    else if (Yokogawa_EJA130A.BoolValue)
                        inuse[3] = 0.025 + 0.05 * inuse[17] / spanPsi;
                    else if (Yokogawa_EJX110A.BoolValue || Yokogawa_EJA110E.BoolValue)
                        inuse[3] = inuse[17] + inuse[0] * inuse[18] / spanPsi;
                    else if (Yokogawa_EJX130A.BoolValue)
                        inuse[3] = 0.005 + inuse[0] * inuse[17] / spanPsi;
                    else if (Yokogawa_EJX910A.BoolValue)
                    {
                        if (GetRangeIndex() == 0)
                            inuse[3] = 0.015 + inuse[3] * (inuse[0] / spanPsi);
                        else
                            inuse[3] = 0.005 + inuse[3] * (inuse[0] / spanPsi);
                    }
                    else if (Yokogawa_EJX930A.BoolValue)
                        inuse[3] = 0.005 + inuse[3] * (inuse[0] / spanPsi);
                    else if (Yokogawa_EJA118W.BoolValue)
                    {
                        inuse[3] = 0.015 + 0.05 * inuse[17] / spanPsi;
                        inuse[7] = 0.56 * inuse[7];
                        // Columns 12 and 15 are scaled by the same fixed factor. The temperature
                        // columns use 0.56.
                        inuse[12] = 7.035466625682003 * inuse[12];

                        int index = GetRangeIndex();
                        // Index 0/1 are the Steel M/H rows. Every other capsule uses the larger
                        // coefficients in the else branch.
                        if (index == 0 || index == 1) // 0 || 1
                        {
                            inuse[10] = 0.56 * (0.7 + 0.7 * inuse[17] / spanPsi);
                            inuse[15] = 7.035466625682003 * (0.04 + 0.1 * inuse[17] / spanPsi);
                        }
                        else
                        {
                            inuse[10] = 0.56 * (1.0 + 1.0 * inuse[17] / spanPsi);
                            inuse[15] = 7.035466625682003 * (0.1 + 0.3 * inuse[17] / spanPsi);
                        }
                    }
                    else if (Yokogawa_EJX210A.BoolValue)
                    {
                        inuse[3] = inuse[17] + inuse[3] * inuse[0] / spanPsi;
                    }
                }
                else if (HoneywellOption.BoolValue)
                {
                    if (Honeywell_ST3000100Dig.BoolValue)
                    {
                        inuse[3] = inuse[17] + 0.001 * inuse[18] / spanPsi;
                        inuse[10] = 0.025 + 0.001 * inuse[19] / spanPsi;
                        inuse[15] = inuse[20] + 0.001 * inuse[21] / spanPsi;
                    }
                    else if (Honeywell_ST3000100Ana.BoolValue)
                    {
                        inuse[3] = inuse[17] + 0.001 * inuse[18] / spanPsi;
                        inuse[10] = 0.05 + 0.001 * inuse[19] / spanPsi;
                        inuse[15] = inuse[20] + 0.001 * inuse[21] / spanPsi;
                    }
                    else if (Honeywell_ST3000900Dig.BoolValue)
                    {
                        inuse[3] = 0.0125 + 0.001 * inuse[17] / spanPsi;
                        inuse[10] = 0.075 + 0.001 * inuse[18] / spanPsi;
                        inuse[15] = 0.15 + 0.001 * inuse[18] / spanPsi;
                    }
                    else if (Honeywell_ST3000900Ana.BoolValue)
                    {
                        inuse[3] = 0.025 + 0.001 * inuse[17] / spanPsi;
                        inuse[10] = 0.1 + 0.001 * inuse[18] / spanPsi;
                        inuse[15] = 0.15 + 0.001 * inuse[18] / spanPsi;
                    }
                }
                else if (ABBOption.BoolValue)
                {
                    if (ABB_2600T264DS.BoolValue || ABB_2600T264DF.BoolValue)
                        inuse[3] = inuse[17] * inuse[0] / spanPsi;
                    else if (ABB_2600T264BS.BoolValue)
                        inuse[3] = 0.005 * inuse[0] / spanPsi;
                    else if (ABB_2600T265DS.BoolValue)
                        inuse[3] = 0.040 + 0.005 * inuse[0] / spanPsi - 0.05;
                    else if (ABB_600T621D.BoolValue)
                    {
                        inuse[3] = 0.0067 * inuse[0] / spanPsi;
                        inuse[5] = 0.005 * inuse[0] / spanPsi;
                        inuse[7] = 0.0013 * (deltaP * 100) / span;
                        inuse[10] = inuse[7];
                        inuse[12] = 0.002 * (deltaP * 100) / span;
                        inuse[15] = inuse[12];
                    }
                    else if (ABB_KSB.BoolValue)
                    {
                        inuse[7] = 0.56 * (0.15 * inuse[0] / spanPsi + 0.2);
                        inuse[10] = inuse[7];
                        // Uses P, the differential pressure in bar, over the span. The static
                        // pressure Pg is not used here.
                        inuse[12] = 0.001293 * (P / spanPsi) * 100;
                        inuse[15] = inuse[12];
                    }
                    else if (ABB_KSC.BoolValue)
                    {
                        inuse[7] = 0.56 * (0.1 * inuse[0] / spanPsi + 0.2);
                        inuse[10] = inuse[7];
                        inuse[12] = 0.001293 * (P / spanPsi) * 100;
                        inuse[15] = inuse[12];
                    }
                    else if (ABB_2010TC.BoolValue)
                        inuse[3] = 0.075 + 0.005 * inuse[0] / spanPsi - 0.05;
                }
                else if (FoxboroOption.BoolValue)
                {
                    if (Foxboro_IDP10Ana.BoolValue)
                    {
                        inuse[3] = 0.1 + inuse[17] * inuse[0] / spanPsi;
                        inuse[12] = inuse[18] * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (Foxboro_IDP10Field.BoolValue)
                    {
                        inuse[3] = inuse[17] + 0.0035 * inuse[0] / spanPsi;
                        inuse[12] = inuse[18] * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (Foxboro_IDP10Hart.BoolValue)
                    {
                        inuse[3] = inuse[17] + 0.0035 * inuse[0] / spanPsi;
                        inuse[12] = 0.15 * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (Foxboro_IDP25.BoolValue)
                    {
                        inuse[3] = 0.000625 * inuse[0] * 1000 / spanPsi;
                        inuse[12] = 0.1 * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (Foxboro_IDP50.BoolValue)
                    {
                        inuse[3] = 0.021 + 0.0004 * inuse[0] / spanPsi;
                        inuse[12] = 0.1 * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                }
                else if (AutrolOption.BoolValue)
                {
                    if (Autrol_APT3100.BoolValue || Autrol_APT3700.BoolValue)
                    {
                        inuse[3] = 0.025 + 0.005 * inuse[0] / spanPsi;
                        inuse[12] = 0.2 * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                }
                else if (HartmannBraunOption.BoolValue)
                {
                    if (Hartmann_ASK800.BoolValue)
                        inuse[3] = 0.1 + 0.005 * inuse[0] / spanPsi - 0.05;
                }
                else if (SolartronMobOption.BoolValue)
                {
                    if (SolartronMob_4301.BoolValue)
                    {
                        inuse[3] = 0.0375 * (1.0 + 0.1 * inuse[0] / spanPsi);
                        inuse[12] = 0.2 * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                    else if (SolartronMob_4301HP.BoolValue)
                    {
                        // A non-positive column 3, as in the 250 bar row, becomes NaN, the same as
                        // for DVS205.
                        if (inuse[3] <= 0) // is not DP ref
                            inuse[3] = Double.NaN;
                        else
                            inuse[3] = 0.0375 * (1.0 + 0.1 * inuse[0] / spanPsi);
                        inuse[12] = 0.2 * (deltaP / span);
                        inuse[15] = inuse[12];
                    }
                }
                else if (FujiOption.BoolValue)
                {
                    if (Fuji_FCXAIII.BoolValue)
                    {
                        // A zero in column 17 marks the FKC11 and 200 bar rows. They get a fixed
                        // 2.5/span term in place of the URL-based one.
                        if (inuse[17] == 0) //FKC11 / FKC48 / FKC49 DP REF
                            inuse[3] = 0.05 + 2.5 / spanPsi;
                        else
                            inuse[3] = inuse[17] + 0.0050 * inuse[0] / spanPsi;

                        inuse[7] = inuse[18] + inuse[19] * inuse[0] / spanPsi;
                        inuse[10] = inuse[7];
                    }
                    else if (Fuji_FCXAIIIHighAcc.BoolValue)
                    {
                        if (inuse[17] == 0) //FKC11 / FKC48 / FKC49 DP REF
                            inuse[3] = 0.05 + 2.5 / spanPsi;
                        else
                            inuse[3] = inuse[17] + 0.0050 * inuse[0] / spanPsi;

                        inuse[7] = inuse[18] + inuse[19] * inuse[0] / spanPsi;
                        inuse[10] = inuse[7];
                    }
                }
                else if (SolartronISAOption.BoolValue)
                {
                    if (SolatronISA_SST1505DP.BoolValue)
                    {
                         // Index 0 is range M. The numerators differ by a factor of ten between
                         // the two ranges.
                         if (GetRangeIndex() == 0)
                            inuse[3] = 0.015 + 0.5/spanPsi; //span is greater than 1 by range deff
                        else 
                            inuse[3] = 0.015 + 0.05/spanPsi; //span is greater than 1 even TM5 is 1000mH20 base by range deff
                    }
                }

            }
            return inuse;
        }

        /// <summary>
        /// The Unspecified option builds a 17-column row from the user inputs. Turndown columns 2,
        /// 8 and 13 are set to 1, so the turndown switches compare against the full URL. Drift per
        /// year × 5 gives the 60-month figure, and the temperature effect per °C × 28 matches the
        /// /28 scaling. For table models, the row index comes from the active range group, and
        /// out-of-range or −1 indexes return null.
        /// </summary>
        private double[] GetRowFromTable()
        {
            if (UnspecifiedOption.BoolValue)
            {
                double[] returnArray = new double[17] 
                { 
                    GetInput("URL").InputUnit[PressureUUnits.bar],
                    GetInput("Ref_Acc_Hspan").InputUnit[FactorUnits.PerCent], 
                    1, 
                    GetInput("Ref_Acc_Hspan").InputUnit[FactorUnits.PerCent], 
                    GetInput("Drift").InputUnit[FactorUnits.PerCent] * 5, 
                    GetInput("Volt_eff").InputUnit[FactorUnits.PerCent], 
                    0.0, 
                    GetInput("Amb_temp_eff_span").InputUnit[FactorUnits.PerCent] * 28.0,
                    1, 
                    0,
                    GetInput("Amb_temp_eff_span").InputUnit[FactorUnits.PerCent] * 28.0,
                    0,
                    GetInput("Stat_P_eff_span").InputUnit[FactorUnits.PerCent] / 0.01450377377302092, 
                    1,
                    0,
                    GetInput("Stat_P_eff_span").InputUnit[FactorUnits.PerCent] / 0.01450377377302092, 
                    GetInput("Conf").InputUnit 
                };

                return returnArray;
            }

            double[][] dataTable = GetDataTable();
            if (dataTable != null)
            {
                int index = GetRangeIndex();

                if (index >= 0 && index < dataTable.Length)
                {
                    // Cloned because AlterRow writes into the row in place.
                    return (double[])dataTable[index].Clone();
                }
            }

            return null;
        }

        private int GetRangeIndex()
        {
            // Several groups share the name "Range". Only the first active one counts, which
            // relies on activation leaving just the chosen model's range group active.
            // IndexOf(null) returns −1 when nothing is selected.
            var range = OptionGroups.Where(x => x.Name == "Range").ToList();
            if (range != null)
            {
                foreach (OptionGroup og in range)
                {
                    if (og.IsActive)
                    {
                        return og.Options.IndexOf(og.Options.Where(x => x.BoolValue).FirstOrDefault());
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the data array attached to the selected model of the selected maker.
        /// Unspecified, or no maker selected, gives null.
        /// </summary>
        private double[][] GetDataTable()
        {
            Option selectedManufactureOption;
            if (RosemountOption.BoolValue)
                selectedManufactureOption = (Option)RosemountModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            else if (YokogawaOption.BoolValue)
                selectedManufactureOption = (Option)YokogawaModels.Options.Where(x => x.BoolValue).FirstOrDefault();
             else if (HoneywellOption.BoolValue)
                selectedManufactureOption = (Option)HoneywellModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            else if (ABBOption.BoolValue)
                selectedManufactureOption = (Option)ABBModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            else if (FoxboroOption.BoolValue)
                selectedManufactureOption = (Option)FoxboroModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            else if (AutrolOption.BoolValue)
                selectedManufactureOption = (Option)AutrolModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            else if (HartmannBraunOption.BoolValue)
                selectedManufactureOption = (Option)HartmannBraunModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            else if (SolartronMobOption.BoolValue)
                selectedManufactureOption = (Option)SolartronMobModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            else if (FujiOption.BoolValue)
                selectedManufactureOption = (Option)FujiModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            else if (SolartronISAOption.BoolValue)
                selectedManufactureOption = (Option)SolartronISAModels.Options.Where(x => x.BoolValue).FirstOrDefault();
            else
                selectedManufactureOption = null;

            if (selectedManufactureOption != null)
            {
                return (double[][])selectedManufactureOption.AttachedData;
            }

            return null;
        }

        private void UpdateInputTable()
        {
            // The budget table is only built for calculated uncertainty. User mode clears it.
            if (GetOptionGroup("Uncertainty").GetOption("User").BoolValue == false)
            {
                PressureUUnits pressUnit = (PressureUUnits)diffPressureInput.Units;
                string inputUnitText = string.Format(" {0}", EnumHelper.GetDescription(pressUnit));

                DataTable table = CommonFunctions.CreateInputTableAndColumns();

                var outputs = CalculateOutputs();
                double[] outputArray = outputs[0];
                double[] divs = outputs[1];

                for (var i = 0; i < outputArray.Length; i++)
                {
                    outputArray[i] = new UTPressureU().Convert(outputArray[i], PressureUUnits.bar, pressUnit);
                }
                
                var row = table.NewRow();
                row[0] = "U(ac)";
                row[1] = "Reference accuracy";
                row[2] = outputArray[3].ToString() + inputUnitText;
                row[3] = "Normal";
                row[4] = divs[0];
                row[5] = (outputArray[3] / divs[0]).ToString() + inputUnitText;
                row[6] = 1;
                row[7] = (outputArray[3] / divs[0]).ToString() + inputUnitText;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "U(d)";
                row[1] = "Drift (stability)";
                row[2] = outputArray[4].ToString() + inputUnitText;
                row[3] = "Normal";
                row[4] = divs[1];
                row[5] = (outputArray[4] / divs[1]).ToString() + inputUnitText;
                row[6] = 1;
                row[7] = (outputArray[4] / divs[1]).ToString() + inputUnitText;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "U(ps)";
                row[1] = "Power supply effect";
                row[2] = outputArray[5].ToString() + inputUnitText;
                row[3] = "Normal";
                row[4] = divs[2];
                row[5] = (outputArray[5] / divs[2]).ToString() + inputUnitText;
                row[6] = 1;
                row[7] = (outputArray[5] / divs[2]).ToString() + inputUnitText;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "U(temp)";
                row[1] = "Ambient temperature effect";
                row[2] = outputArray[6].ToString() + inputUnitText;
                row[3] = "Normal";
                row[4] = divs[3];
                row[5] = (outputArray[6] / divs[3]).ToString() + inputUnitText;
                row[6] = 1;
                row[7] = (outputArray[6] / divs[3]).ToString() + inputUnitText;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "U(stat)";
                row[1] = "Static pressure effect";
                row[2] = outputArray[7].ToString() + inputUnitText;
                row[3] = "Normal";
                row[4] = divs[4];
                row[5] = (outputArray[7] / divs[4]).ToString() + inputUnitText;
                row[6] = 1;
                row[7] = (outputArray[7] / divs[4]).ToString() + inputUnitText;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "U(cal)";
                row[1] = "Transmitter calibration reference uncertainty";
                row[2] = outputArray[8].ToString() + inputUnitText;
                row[3] = "Normal";
                row[4] = divs[5];
                row[5] = (outputArray[8] / divs[5]).ToString() + inputUnitText;
                row[6] = 1;
                row[7] = (outputArray[8] / divs[5]).ToString() + inputUnitText;
                table.Rows.Add(row);

                row = table.NewRow();
                row[0] = "U(tol)";
                row[1] = "Transmitter calibration acceptability tolerance";
                row[2] = outputArray[9].ToString() + inputUnitText;
                row[3] = "Rectangular";
                row[4] = divs[6];
                row[5] = (outputArray[9] / divs[6]).ToString() + inputUnitText;
                row[6] = 1;
                row[7] = (outputArray[9] / divs[6]).ToString() + inputUnitText;
                table.Rows.Add(row);


                if (analogueOption.BoolValue)
                {
                    row = table.NewRow();
                    row[0] = "U(res)";
                    row[1] = "Detector resistor tolerance";
                    row[2] = outputArray[10].ToString() + inputUnitText;
                    row[3] = "Rectangular";
                    row[4] = divs[7];
                    row[5] = (outputArray[10] / divs[7]).ToString() + inputUnitText;
                    row[6] = 1;
                    row[7] = (outputArray[10] / divs[7]).ToString() + inputUnitText;
                    table.Rows.Add(row);

                    row = table.NewRow();
                    row[0] = "U(adc)";
                    row[1] = "ADC resolution";
                    row[2] = outputArray[11].ToString() + inputUnitText;
                    row[3] = "Rectangular";
                    // Only this divisor is shown as the symbol √3. The other rows print the raw
                    // number.
                    row[4] = (divs[8] == Math.Sqrt(3) ? "√3" : divs[8].ToString());
                    row[5] = (outputArray[11] / divs[8]).ToString() + inputUnitText;
                    row[6] = 1;
                    row[7] = (outputArray[11] / divs[8]).ToString() + inputUnitText;
                    table.Rows.Add(row);
                }

                row = table.NewRow();
                table.Rows.Add(row);

                row = table.NewRow();
                row[6] = "√Σ(ci·ui)²";
                // Sqrt of a square is the absolute value of the standard uncertainty.
                row[7] = Math.Sqrt(Math.Pow(GetOutput("StdAbsUnc").OutputUnit[pressUnit], 2)).ToString() + inputUnitText;
                table.Rows.Add(row);

                InputTables = new List<UncertaintyTable> { new UncertaintyTable() { Table = table } };
            }
            else
            {
                InputTables = null;
            }
        }

        private void UpdateOutputTable()
        {
            Enum pressUnit = diffPressureInput.Units;

            var unitText = EnumHelper.GetDescription(pressUnit);

            DataTable table = CommonFunctions.CreateOutputTableAndColumns();

            var row = table.NewRow();
            row[0] = "U(Δp)";
            row[1] = CalcTitle;
            row[2] = string.Format("{0} {1}", GetOutput("DiffPressure").OutputUnit[pressUnit], unitText);
            row[3] = string.Format("{0} {1}", GetOutput("StdAbsUnc").OutputUnit[pressUnit], unitText);
            row[4] = "Normal";
            row[5] = (double)kfactor.InputUnit;
            row[6] = string.Format("{0} {1}", GetOutput("ExpAbsUnc").OutputUnit[pressUnit], unitText);
            row[7] = GetOutput("ExpRelUnc").OutputUnit[FactorUnits.PerCent].ToString() + " %";
            table.Rows.Add(row);
            OutputTable = table;
        }
        #endregion


        /// <summary>
        /// Works in bar: the pressures arrive in Pa and are multiplied by 1e-5. It returns {
        /// combined × 1e5, comb[1] unscaled, comb[2] × 1e5 }. CalculateOutputs maps element 0 to
        /// the expanded output, element 1 to the relative output and element 2 to the standard
        /// output, so the two must stay in step. m_unc has 7 terms for digital (signal 0) and 9 for
        /// analogue (signal 1), matching the length of PD_Div.
        /// </summary>
        public static double[] Fun_PT_Unc(double deltaP, double P, double span, double deltaPstat, double deltaT, double deltaV, double cal_int, double Ucalref, double Ucaltol, double Urestol, double Uadcres, double[] PD_Div, double[] coeff, double[] inuse, double k, bool useUac2AndUtemp2, int signal, out double[] m_unc)
        {
            P *= Math.Pow(10, -5);
            span *= Math.Pow(10, -5);
            deltaPstat *= Math.Pow(10, -5);

            double MaxRange = inuse[0];
            deltaP *= Math.Pow(10, -5);
            double Uac1;
            double Uac2;

            // Values are rounded to 8 decimals before comparing, so floating-point noise in the
            // Pa-to-bar conversion cannot flip a branch. A differential pressure above the span
            // makes both reference accuracies NaN, and the NaN carries into the combined result.
            if (Math.Round(deltaP, 8) > Math.Round(span, 8))
            {
                Uac1 = double.NaN;
                Uac2 = double.NaN;

            }
            else if (Math.Round(span, 8) > MaxRange) //If span is greater than max range then max NRU is *, else NRU is in line with passport
            {
                Uac1 = double.NaN;
                Uac2 = double.NaN;
            }
            else
            {
                // inuse[2] is the URL:span turndown where the reference accuracy changes. For
                // example, URL 2.49 bar with turndown 10 gives a threshold of 0.249 bar. A span
                // above it uses the high-span figure inuse[1], and a span at or below it uses the
                // low-span figure inuse[3], which AlterRow has usually rewritten.
                if (Math.Round(span, 8) > MaxRange / inuse[2])
                {
                    Uac1 = inuse[1];
                }
                else
                {
                    Uac1 = inuse[3];
                }
                // Same threshold, but tested against the differential pressure rather than the
                // span. Only the Uac2 path, used for the 3051S UF ranges, depends on it.
                if (Math.Round(deltaP, 8) > MaxRange / inuse[2])
                {
                    Uac2 = inuse[1];
                }
                else
                {
                    Uac2 = inuse[3];
                }
            }

            double Uac = Uac1;
            if (useUac2AndUtemp2)
            {
                Uac = Uac2;
            }
            double ref_effect = Uac / 100 * span;
            // Drift is tabulated as % of URL over 60 months and scaled linearly by cal_int/60. For
            // example, 0.125 % × 2.49 bar × 12/60 gives 0.000623 bar.
            double dritre_effect = inuse[4] / 100 * MaxRange * (cal_int / 60);
            double UpstRRSPAN = inuse[14];
            double UpstRRREF = inuse[15];

            // The static-pressure coefficients switch to columns 11/12 once the span exceeds
            // URL/inuse[13]. Most tables use 1000 in column 13, so columns 14/15 apply unless the
            // span is below URL/1000.
            if (span > MaxRange / inuse[13])
            {
                UpstRRSPAN = inuse[11];
                UpstRRREF = inuse[12];
            }

            // The effect is tabulated per 1000 psi, taken here as 69 bar. Both a URL-based part
            // and a span-based part scale with the static pressure shift from calibration. A
            // negative deltaPstat gives a negative term.
            double stat_eff = (UpstRRSPAN / 100 * MaxRange + UpstRRREF / 100 * span) * (deltaPstat / 69);
            double pwr_supp_eff = inuse[5] / 100 * span * deltaV;

            double Uamb21 = inuse[10];
            double Uamb22 = inuse[10];
            double Uamb_div = inuse[9];

            // The ambient effect has the same turndown switch on inuse[8]. When the span is large,
            // both the span coefficient and the URL divisor change together.
            if (span > MaxRange / inuse[8])
            {
                Uamb21 = inuse[7];
                Uamb_div = inuse[6];
            }
            // Uamb22 follows the differential pressure, not the span, so it differs from Uamb21
            // only on the Uac2 path.
            if (deltaP > MaxRange / inuse[8])
            {
                Uamb22 = inuse[7];
            }

            double Uamb2 = Uamb21;
            if (useUac2AndUtemp2)
            {
                Uamb2 = Uamb22;
            }
            
            //temp influence
            double Utemp = (Uamb_div / 100 * MaxRange + Uamb2 / 100 * span) * (deltaT / 28);

            //Cal_ref_unc influence
            double unc_cal = Ucalref * deltaP;

            //Tolerance of calibration uncertainty
            double unc_tol = Ucaltol * span;

            // The resistor and ADC terms are always computed but only enter m_unc for analogue.
            // The digital array must keep exactly 7 entries to match PD_Div.
            double unc_res = Urestol * deltaP;
            double unc_adc = Uadcres * span;
            if (signal == 1)
            {
                m_unc = new double[] { ref_effect, dritre_effect, pwr_supp_eff, Utemp, stat_eff, unc_cal, unc_tol, unc_res, unc_adc };
            }
            else
            {
                m_unc = new double[] { ref_effect, dritre_effect, pwr_supp_eff, Utemp, stat_eff, unc_cal, unc_tol };
            }

            // The combination is done by Fun_Comb_Unc with the divisors and sensitivity
            // coefficients. Only elements 0 and 2 are converted back from bar to Pa.
            double[] comb = CommonFunctions.Fun_Comb_Unc(m_unc, PD_Div, coeff, deltaP, k);
            double comb_unc = comb[0] * Math.Pow(10, 5);
            double std_unc = comb[1];
            double exp_unc = comb[2] * Math.Pow(10, 5);

            double[] expand_unc = { comb_unc, std_unc, exp_unc };
            return expand_unc;

        }
    }
}
