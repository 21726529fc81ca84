/*
 * Positional record grouping one display source's name, description and flags with its monitor's
 * device strings, identifiers and display name.
 */
using MilaZa.Core;

namespace MilaZa.Services;

internal sealed record DisplayOutputInfo(
    string monitorId,
    string sourceName,
    string sourceDeviceString,
    int sourceStateFlags,
    string monitorDeviceString,
    string monitorDeviceKey,
    int monitorStateFlags,
    string monitorName,
    string model,
    string sn,
    string displayName);
