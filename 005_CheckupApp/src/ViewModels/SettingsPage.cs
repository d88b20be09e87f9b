/*
 * Declares the three settings pages: Main, Startup and Cleanup.
 */
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Checkup.App.Ui;
using Checkup.Core;

namespace Checkup.App.ViewModels;

public enum SettingsPage { Main, Startup, Cleanup }
