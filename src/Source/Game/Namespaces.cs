// Namespaces that scripts import but that hold no types of their own.
namespace MonoBehaviours
{
}

namespace Game.Job
{
}

namespace Game.Display
{
}
