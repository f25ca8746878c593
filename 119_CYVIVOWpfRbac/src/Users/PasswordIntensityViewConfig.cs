/*
 * Builds the detail form for SecurityPolicy. Access is authorized against the SecurityPolicy type.
 * The fields fall into two declared groups: password format (check drop-downs plus a length
 * spinner) and password policy (spinners for failed attempts, lock time and validity).
 */
using System;
using CYVIVO.Rbac.Users;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Editors;
using CYVIVO.Rbac.Roles;
using CYVIVO.ManagedProperty;
using CYVIVO.Security.Authentications;

namespace CYVIVO.Wpf.Rbac.Users
{
    class PasswordIntensityViewConfig : CYVIVO.WPFViewConfig<SecurityPolicy>
    {
		protected override void ConfigDetailsView()
        {
            this.View.AssignAuthorize(new Type[] { typeof(SecurityPolicy)});
			using (this.View.DeclareGroup("密码格式验证", 2, false))
			{
				this.View.Property(p => p.NeetLetter)
					.UseCheckDropDownEditor();
				this.View.Property(p => p.NeetSymbol)
					.UseCheckDropDownEditor();
				this.View.Property(p => p.NeetNumber)
					.UseCheckDropDownEditor();
				this.View.Property(p => p.CaseSensitivity)
					.UseCheckDropDownEditor();
				// Length cannot be set below zero. No upper bound is configured, so the spinner's
				// own limit applies.
				this.View.Property(p => p.Length)
					.UseSpinEditor(e =>
					{
						e.MinValue = decimal.Zero;
					});
			}
			using (this.View.DeclareGroup("密码策略", 2, false))
			{
				this.View.Property(p => p.FailedPwdTimes)
					.UseSpinEditor(e =>
					{
						e.MinValue = decimal.Zero;
					});
				this.View.Property(p => p.LockTime)
					.UseSpinEditor(e =>
					{
						// LockTime and PwdValidity accept one decimal place, such as 1.5, with
						// zero as the floor. FailedPwdTimes uses the spinner's default decimals.
						e.MinValue = 0;
						e.Decimals = 1;
					});
				this.View.Property(p => p.PwdValidity)
					.UseSpinEditor(e =>
					{
						e.MinValue = 0;
						e.Decimals = 1;
					});
			}
        }
        /// <summary>
        /// SecurityPolicy gets no selection view columns.
        /// </summary>
        protected override void ConfigSelectionView()
        {
        }
    }
}
