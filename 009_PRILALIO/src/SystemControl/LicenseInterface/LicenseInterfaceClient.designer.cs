#pragma warning disable 1591

namespace PRILALIO.SystemControl.LicenseInterface {
    /// <summary>
    /// Represents a proxy for the <see href="http://tempuri.org/">LicenseInterface</see> contract.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class LicenseInterfaceClient : System.ServiceModel.ClientBase<ILicenseInterface>, ILicenseInterface {
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseInterfaceClient"/> class.
        /// </summary>
        public LicenseInterfaceClient() {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseInterfaceClient"/> class with the values specified.
        /// </summary>
        /// <param name="endpointConfigurationName">The name of the endpoint to use.</param>
        public LicenseInterfaceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseInterfaceClient"/> class with the values specified.
        /// </summary>
        /// <param name="endpointConfigurationName">The name of the endpoint to use.</param>
        /// <param name="remoteAddress">A value representing the remote address that should be used to access the endpoint.</param>
        public LicenseInterfaceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseInterfaceClient"/> class with the values specified.
        /// </summary>
        /// <param name="endpointConfigurationName">The name of the endpoint to use.</param>
        /// <param name="remoteAddress">A value representing the remote address that should be used to access the endpoint.</param>
        public LicenseInterfaceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseInterfaceClient"/> class with the values specified.
        /// </summary>
        /// <param name="binding">The binding to use for the connection.</param>
        /// <param name="remoteAddress">A value representing the remote address that should be used to access the endpoint.</param>
        public LicenseInterfaceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string CreateLogin(string data) {
            return base.Channel.CreateLogin(data);
        }
        
        public string UpdateLoginPassword(string data) {
            return base.Channel.UpdateLoginPassword(data);
        }
        
        public string ValidateLogin(string data) {
            return base.Channel.ValidateLogin(data);
        }
        
        public string GenerateLicenseFile(string data) {
            return base.Channel.GenerateLicenseFile(data);
        }
        
        public string GetAllProductNames() {
            return base.Channel.GetAllProductNames();
        }
    }
}

#pragma warning restore 1591
