/*
 * Base controller that is activated with card destruction view bindings.
 */
namespace Dorrefen
{
    public interface ICardDestructionController : IBaseController
    {
        void ActivateController(CardDestructionViewBindings    cardDestructionViewBindings);
    }
}
