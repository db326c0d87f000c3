/*
 * Returns a fresh random Guid for use as a primary key.
 */
using System;

namespace CylaZo.Data
{
    /// <summary>
    /// 主键生成
    /// </summary>
    public static class KeyGenerator
    {
        public static Guid GetGuidKey()
        {
            return Guid.NewGuid();
        }
    }
}
