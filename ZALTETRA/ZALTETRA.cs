/*
 * Define Int32-backed enums for item kinds and section kinds, with explicit values counted from
 * zero.
 */
using System;
using System.Data.OleDb;

namespace ZALTETRA
{
    public enum ItemType : Int32
    {
        TREE = 0,
        PAGE = 1,
    }

    public enum SectionType : Int32
    {
        COMMAND = 0,
        CONFIG = 1,
        STATE = 2,
        DATA = 3,
        JOURNAL = 4,
        FUNCTION = 5,
    }
}
