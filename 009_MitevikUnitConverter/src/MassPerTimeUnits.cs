/*
 * Lists 21 mass-flow units in no size order: the first 17 pair kg, tonne, lb, short ton, klb and
 * long ton with s, hr and d, without lb/d, and kg/min, g/s, g/hr and lb/min follow them.
 */
namespace Mitevik.UnitConverter
{
    public enum MassPerTimeUnits
    {
        [EnumDescription("kg/s")]
        KgPers,
        [EnumDescription("kg/hr")]
        KgPerhr,
        [EnumDescription("tonne/s")]
        tonnePers,
        [EnumDescription("tonne/hr")]
        tonnePerhr,
        [EnumDescription("lb/s")]
        lbPers,
        [EnumDescription("lb/hr")]
        lbPerhr,
        /// <summary>
        /// Members named ton are short tons, distinct from the tonne and longton members.
        /// </summary>
        [EnumDescription("short ton/s")]
        tonPers,
        [EnumDescription("short ton/hr")]
        tonPerhr,
        [EnumDescription("kg/d")]
        KgPerd,
        [EnumDescription("tonne/d")]
        tonnePerd,
        [EnumDescription("short ton/d")]
        tonPerd,
        [EnumDescription("klb/s")]
        KlbPers,
        [EnumDescription("klb/hr")]
        KlbPerhr,
        [EnumDescription("klb/d")]
        KlbPerd,
        [EnumDescription("long ton/s")]
        longtonPers,
        [EnumDescription("long ton/hr")]
        longtonPerhr,
        [EnumDescription("long ton/d")]
        longtonPerd,
        [EnumDescription("kg/min")]
        KgPermin,
        [EnumDescription("g/s")]
        gPers,
        [EnumDescription("g/hr")]
        gPerhr,
        [EnumDescription("lb/min")]
        lbPermin
    }
}
