/*
 * CanHandle reports whether a handler accepts an update message type, and Handle processes one
 * message.
 */
using DocSearchIntegration.Services;
using DocSearchIntegration.Services.Contracts;

namespace DocSearchIntegration.Client
{
    public interface IUpdateMessageHandler
    {
        bool CanHandle(UpdateMessageType messageType);
        void Handle(UpdateMessage message);
    }
}
