/*
 * Base controller that is activated with card overview view bindings.
 */
namespace Dorrefen
{
    public interface ICardOverviewController : IBaseController
    {
        void ActivateController(CardOverviewViewBindings    cardOverviewViewBindings);
    }
}
