/*
 * Non-generic abstract page base fixed to ConfinedHeightCertificateViewModel, giving a concrete
 * page a plain base type.
 */
#pragma warning disable IDE0005
using System.Windows.Controls;
using Checkup.Client.Core.ViewModels.Operations.Export;

#pragma warning restore IDE0005

namespace Checkup.Client.WPF.Views.Operations {
	public abstract class ConfinedHeightCertificatePageView : PageBase<ConfinedHeightCertificateViewModel> { }
}
