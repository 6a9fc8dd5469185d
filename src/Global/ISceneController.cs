/*
 * Callbacks a scene controller implements for global alerts being added or removed, and for their
 * results.
 */
using UnityEngine;

namespace Global
{
    public interface ISceneController
    {
        void globalAlertAdded();
        void globalAlertRemoved();
        void settingsAlertResult(AlertSettings.CallbackType callbackType);
        void genericAlertResult(AlertGeneric.CallbackType callbackType);
    }
}
