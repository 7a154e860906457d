namespace torsaTix.Model
{
    /// <summary>
    /// Defaults shared by the SP4xx and SP7xx factory tabs: the PTSA LED current search (start current and step of each
    /// channel) and the window its solution AD must end in.
    /// </summary>
    public static class SP4xx7xx_CommonPara
    {
        public const ushort PTSA_Ct365Start = 100;
        public const ushort PTSA_Ct365Step = 5;
        public const ushort PTSA_T365dMax = 52000;
        public const ushort PTSA_T365dMin = 48000;
        public const ushort PTSA_Cs365Start = 100;
        public const ushort PTSA_Cs365Step = 5;
        public const ushort PTSA_S365dMax = 52000;
        public const ushort PTSA_S365dMin = 48000;
        public const ushort PTSA_Ct420Start = 60;
        public const ushort PTSA_Ct420Step = 5;
        public const ushort PTSA_T420dMax = 52000;
        public const ushort PTSA_T420dMin = 48000;
        public const ushort PTSA_Cs420Start = 60;
        public const ushort PTSA_Cs420Step = 5;
        public const ushort PTSA_S420dMax = 52000;
        public const ushort PTSA_S420dMin = 48000;
    }
}
