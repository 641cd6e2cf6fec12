// Stand-in for the Google Analytics v4 plug-in: each hit is written as a line of output
// instead of being sent.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(EventHitBuilder builder) =>
        EngineHost.Log($"analytics: event {builder.Category} / {builder.Action}");

    public void LogScreen(AppViewHitBuilder builder) => EngineHost.Log($"analytics: screen {builder.ScreenName}");

    public void LogException(ExceptionHitBuilder builder) =>
        LogException(builder.Description, builder.Fatal);

    public void LogException(string exceptionDescription, bool isFatal) =>
        EngineHost.Log($"analytics: exception{(isFatal ? " (fatal)" : "")} {exceptionDescription?.Trim().Split('\n')[0]}");
}

public class EventHitBuilder
{
    internal string Category, Action;

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        Category = eventCategory;
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        Action = eventAction;
        return this;
    }
}

public class AppViewHitBuilder
{
    internal string ScreenName;

    public AppViewHitBuilder SetScreenName(string screenName)
    {
        ScreenName = screenName;
        return this;
    }
}

public class ExceptionHitBuilder
{
    internal string Description;
    internal bool Fatal;

    public ExceptionHitBuilder SetExceptionDescription(string exceptionDescription)
    {
        Description = exceptionDescription;
        return this;
    }

    public ExceptionHitBuilder SetFatal(bool fatal)
    {
        Fatal = fatal;
        return this;
    }
}
