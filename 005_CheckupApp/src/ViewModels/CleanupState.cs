/*
 * Defines the five cleanup states: Idle, Scanning, Ready, Cleaning and Done.
 */
namespace Checkup.App.ViewModels;

public enum CleanupState { Idle, Scanning, Ready, Cleaning, Done }
