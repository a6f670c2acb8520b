/*
 * Holds the terminal device ids a basic license is bound to, and copies them into a separate array
 * on Clone.
 */
using System;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Devices;
using Scout.Licensing.Infrastructure;

namespace Scout.CoreLicenses.Infrastructure.BasicLicense
{
    public class BasicLicenseBindingConfiguration : ILicenseBindingConfiguration
    {
        

        private DeviceId[] m_Terminals;        
        public DeviceId[] Terminals
        {
            get { return m_Terminals; }
            set { m_Terminals = value; }
        }

		/// <summary>
		/// A null Terminals stays null in the clone. Otherwise the elements go into a new array, so
		/// replacing entries in one copy leaves the other unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ILicenseBindingConfiguration Clone()
        {
			DeviceId[] terminals = null;
			if (this.Terminals != null)
			{
				terminals = new DeviceId[this.Terminals.Length];
				Array.Copy(this.Terminals, terminals, this.Terminals.Length);
			}
			return new BasicLicenseBindingConfiguration { Terminals = terminals };			
        }
    }
}
