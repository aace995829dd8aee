/*
 * Declares an empty class with no members, so its instances hold no data.
 */
using System;

namespace DataModels
{
    public class rz_yqys_unload
    {
    }
}
