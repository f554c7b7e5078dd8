/*
 * Assembly-level attribute that tags a chip plugin assembly with its manufacturer.
 */
using System;
using ChipCommon.Enums;

namespace ChipCommon.Attributes
{
    /// <summary>
    /// 芯片插件程序集的属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ChipAttribute : Attribute
    {
        public ChipFactoryEnum ChipFactory { get; set; }
    }
}
