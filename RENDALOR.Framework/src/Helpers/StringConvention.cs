/*
 * Flags for text case and word-joining styles. Each member holds its own bit from 0x01 to 0x200,
 * and Unset is zero, so styles combine with bitwise OR: Lower | Snake gives 0x82.
 */
using RENDALOR.Reflection.Attributes;
using System;

namespace RENDALOR.Helpers
{
    [Flags]
    public enum StringConvention
    {
        [EnumDescription("unset")]
        Unset = 0x00,
        [EnumDescription("upper")]
        Upper = 0x01,
        [EnumDescription("lower")]
        Lower = 0x02,
        [EnumDescription("sentence")]
        Sentence = 0x04,
        [EnumDescription("start")]
        Start = 0x08,
        [EnumDescription("concatenation")]
        Concatenation = 0x10,
        [EnumDescription("pascal")]
        Pascal = 0x20,
        [EnumDescription("camel")]
        Camel = 0x40,
        [EnumDescription("snake")]
        Snake = 0x80,
        [EnumDescription("kebab")]
        Kebab = 0x100,
        [EnumDescription("unconcatenate")]
        Unconcatenate = 0x200,
    }
}
