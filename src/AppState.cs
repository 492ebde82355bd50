/*
 * Static fields shared across the program: a cb handler, four timestamps, two retry counters and
 * two run flags.
 */
using System;

public delegate void cb();

public sealed class AppState
{
	public static cb handler;

	public static DateTime firstRunTime;

	public static DateTime lastRunTime;

	public static DateTime lastUpdateTime;

	public static DateTime nextCheckTime;

	public static int retryCount;

	public static int maxRetries;

	public static bool isRunning;

	public static bool isInitialized;

	public static int trialDays;
}
