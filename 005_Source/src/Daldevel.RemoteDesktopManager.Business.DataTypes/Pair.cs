namespace Daldevel.RemoteDesktopManager.Business.DataTypes
{
    /// <summary>
    /// Two values kept together, both of which can be changed.
    /// </summary>
    public class Pair<TFirst, TSecond>
    {
        public Pair(TFirst first, TSecond second)
        {
            First = first;
            Second = second;
        }

        public TFirst First { get; set; }

        public TSecond Second { get; set; }
    }
}
