// Stands in for the event classes the ActiveX wrapper of the CityGuide control (AxCityGuideControlLib)
// passes to its MouseDownEvent, MouseUpEvent, MouseMoveEvent and SelfDraw handlers.
namespace AxCityGuideControlLib
{
    public class _DCityGuideControlEvents_MouseDownEvent
    {
        public short button;
        public short shift;
        public int x;
        public int y;

        public _DCityGuideControlEvents_MouseDownEvent(short button, short shift, int x, int y)
        {
            this.button = button;
            this.shift = shift;
            this.x = x;
            this.y = y;
        }
    }

    public class _DCityGuideControlEvents_MouseUpEvent
    {
        public short button;
        public short shift;
        public int x;
        public int y;

        public _DCityGuideControlEvents_MouseUpEvent(short button, short shift, int x, int y)
        {
            this.button = button;
            this.shift = shift;
            this.x = x;
            this.y = y;
        }
    }

    public class _DCityGuideControlEvents_MouseMoveEvent
    {
        public short button;
        public short shift;
        public int x;
        public int y;

        public _DCityGuideControlEvents_MouseMoveEvent(short button, short shift, int x, int y)
        {
            this.button = button;
            this.shift = shift;
            this.x = x;
            this.y = y;
        }
    }

    public class _DCityGuideControlEvents_SelfDrawEvent
    {
        // Device context the handler draws on.
        public int hDc;

        public _DCityGuideControlEvents_SelfDrawEvent(int hDc)
        {
            this.hDc = hDc;
        }
    }
}
