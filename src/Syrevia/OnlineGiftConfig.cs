/*
 * Plain data holder that pairs a time-online value with a cash amount.
 */
using UnityEngine;
using TELRINIA.Data;

namespace Syrevia{
internal class OnlineGiftConfig{
	public int timeOnline;
	public double cashEarn;
}
}
