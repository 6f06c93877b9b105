/*
 * An empty class whose only constructor takes nothing and stores nothing.
 */
namespace BrileTro
{
    class MouseEventsArgs
    {
        public MouseEventsArgs()
        {
        }
    }
}
