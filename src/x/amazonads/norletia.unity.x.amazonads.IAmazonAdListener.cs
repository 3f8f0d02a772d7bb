/*
 * Declares callbacks for ad load, load failure, close, expand and collapse; all but the failure
 * callback take an optional string that defaults to empty.
 */
namespace norletia.unity.x.amazonads
{
    public interface IAmazonAdListener
    {
        void AdLoaded(string dummy = "");

        void AdLoadFailed(string error);

        void AdClosed(string dummy = "");

        void AdExpanded(string dummy = "");

        void AdCollapsed(string dummy = "");
    }
}
