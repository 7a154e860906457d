namespace torsaTix.Model
{
    /// <summary>
    /// Defaults of the PTSA auto current shared by the SP4xx and SP7xx tabs: the LED current to start from and its step,
    /// and the window the channel's AD reading (light less dark) must reach.
    /// </summary>
    public static class SP4xx7xx_CommonPara
    {
        public const ushort PTSA_Ct365Start = 100, PTSA_Ct365Step = 50, PTSA_T365dMin = 30000, PTSA_T365dMax = 40000;
        public const ushort PTSA_Cs365Start = 100, PTSA_Cs365Step = 50, PTSA_S365dMin = 10000, PTSA_S365dMax = 20000;
        public const ushort PTSA_Ct420Start = 100, PTSA_Ct420Step = 50, PTSA_T420dMin = 30000, PTSA_T420dMax = 40000;
        public const ushort PTSA_Cs420Start = 100, PTSA_Cs420Step = 50, PTSA_S420dMin = 10000, PTSA_S420dMax = 20000;
    }
}
