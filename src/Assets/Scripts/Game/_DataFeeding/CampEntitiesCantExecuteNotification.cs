/*
 * Counts the camp entities that cannot execute their action, shows the count on a notification
 * and, on each click, scrolls to the next such entity in turn. Add and Remove both refresh, and
 * the refresh enables the collider only while the set is non-empty, so clicks only arrive when
 * there is something to scroll to.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampEntitiesCantExecuteNotification : TPBehavior {
    // Parameters
    [SerializeField]
	protected Notification _notification;

    // Refs

    // Data
    protected HashSet<CampEntity> _cannotExecuteCampEntities = new HashSet<CampEntity>();
    protected HashSet<CampEntity>.Enumerator _cannotExecuteCampEntitiesEnumerator;

    public void Add(CampEntity campEntity) {
        _cannotExecuteCampEntities.Add(campEntity);
        Refresh();
    }

    public void Remove(CampEntity campEntity) {
        _cannotExecuteCampEntities.Remove(campEntity);
        Refresh();
    }

    protected void Refresh() {
        _notification.Value = _cannotExecuteCampEntities.Count;
        // A HashSet enumerator throws once its set is modified, so a fresh one is taken after
        // every change; this also restarts the click cycle.
        _cannotExecuteCampEntitiesEnumerator = _cannotExecuteCampEntities.GetEnumerator();

        Collider col = GetComponent<Collider>();
        if (col != null) {
            col.enabled = _cannotExecuteCampEntities.Count > 0;
        }
    }

    public void OnClick() {
        if (_cannotExecuteCampEntities.Count > 0) {
            // When the cycle passes the last entity it wraps to the first: with the set {A, B},
            // clicks go A, B, A.
            if (!_cannotExecuteCampEntitiesEnumerator.MoveNext()) {
                _cannotExecuteCampEntitiesEnumerator = _cannotExecuteCampEntities.GetEnumerator();
                _cannotExecuteCampEntitiesEnumerator.MoveNext();
            }

            StartCoroutine(_cannotExecuteCampEntitiesEnumerator.Current.AutoScrollTo(-1f));
        }
    }
}
