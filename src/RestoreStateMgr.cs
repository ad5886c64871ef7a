/*
 * Singleton holding two public restore flags, which start as false and true.
 */
using UnityEngine;

public class RestoreStateMgr : PgSingleton<RestoreStateMgr> {
	public bool InRestoreState = false;
	public bool EmptyRestore = true;
}
