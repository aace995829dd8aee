/*
 * Declares an empty class with no members, so its instances carry no data.
 */
using System;

namespace DataModels
{
    public class dm_xtgl_his_link
    {
    }
}
