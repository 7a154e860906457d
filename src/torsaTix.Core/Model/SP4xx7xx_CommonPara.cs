namespace torsaTix.Model
{
    /// <summary>Defaults of the PC-side PTSA auto current search: start current, step, and the AD window to reach.</summary>
    public static class SP4xx7xx_CommonPara
    {
        public const ushort PTSA_Ct365Start = 100;
        public const ushort PTSA_Ct365Step = 10;
        public const ushort PTSA_T365dMax = 52000;
        public const ushort PTSA_T365dMin = 48000;
        public const ushort PTSA_Cs365Start = 100;
        public const ushort PTSA_Cs365Step = 10;
        public const ushort PTSA_S365dMax = 52000;
        public const ushort PTSA_S365dMin = 48000;
        public const ushort PTSA_Ct420Start = 100;
        public const ushort PTSA_Ct420Step = 10;
        public const ushort PTSA_T420dMax = 52000;
        public const ushort PTSA_T420dMin = 48000;
        public const ushort PTSA_Cs420Start = 100;
        public const ushort PTSA_Cs420Step = 10;
        public const ushort PTSA_S420dMax = 52000;
        public const ushort PTSA_S420dMin = 48000;
    }
}
