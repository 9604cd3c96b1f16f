namespace ProjectPlus_PCL
{
    public static class HelpPhase
    {
        public const int Task = 459;
    }
}
