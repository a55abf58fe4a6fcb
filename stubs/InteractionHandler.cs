// Stand-in for the receiving end of Windows' interaction context (touch gesture recognition),
// which belongs to the Windows host. It is not the real thing: only the interface that
// InteractionOutput refers to, for whatever will handle recognised interactions.
namespace ZenraNor
{
    internal interface IInteractionHandler
    {
        void ProcessInteractionEvent(InteractionOutput output);
    }
}
