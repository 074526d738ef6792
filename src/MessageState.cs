/*
 * Seven result values, from OK and YES/NO to rated, remind, declined and closed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public enum MessageState {
	OK,
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}
