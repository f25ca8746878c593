// Stand-in for the Elsa workflow engine, which is not served here: the built-in activity types, named so they can be registered; their own behaviour is not rebuilt (the engine runs them as plain activities that pass on with "Done").
using Elsa.Services;

namespace Elsa.Activities.Primitives
{
    public class SetVariable : Activity
    {
    }
}

namespace Elsa.Activities.Signaling
{
    public class SendSignal : Activity
    {
    }

    public class SignalReceived : Activity
    {
    }
}

namespace Elsa.Activities.ControlFlow
{
    public class Finish : Activity
    {
    }

    public class If : Activity
    {
    }

    public class For : Activity
    {
    }

    public class ForEach : Activity
    {
    }

    public class Break : Activity
    {
    }

    public class ParallelForEach : Activity
    {
    }

    public class While : Activity
    {
    }

    public class Fork : Activity
    {
    }

    public class Switch : Activity
    {
    }
}
