// The game's shared logic: the localized words a remaining time is written with (see TimeSpanUtils.ToDaysPrettyString).
namespace PestelLib.SharedLogic.Entities
{
    public class TimerContainer
    {
        public string Days = "d";
        public string Hours = "h";
        public string Minutes = "m";
        public string Seconds = "s";

        public TimerContainer()
        {
        }

        public TimerContainer(string days, string hours, string minutes, string seconds)
        {
            Days = days;
            Hours = hours;
            Minutes = minutes;
            Seconds = seconds;
        }
    }
}
