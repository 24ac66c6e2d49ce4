namespace PRILALIO.SystemControl.LicenseInterface
{
    [System.ServiceModel.ServiceContract(ConfigurationName = "LicenseInterface.ILicenseInterface")]
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public interface ILicenseInterface
    {
        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/ILicenseInterface/CreateLogin", ReplyAction = "http://tempuri.org/ILicenseInterface/CreateLoginResponse")]
        string CreateLogin(string data);

        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/ILicenseInterface/UpdateLoginPassword", ReplyAction = "http://tempuri.org/ILicenseInterface/UpdateLoginPasswordResponse")]
        string UpdateLoginPassword(string data);

        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/ILicenseInterface/ValidateLogin", ReplyAction = "http://tempuri.org/ILicenseInterface/ValidateLoginResponse")]
        string ValidateLogin(string data);

        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/ILicenseInterface/GenerateLicenseFile", ReplyAction = "http://tempuri.org/ILicenseInterface/GenerateLicenseFileResponse")]
        string GenerateLicenseFile(string data);

        [System.ServiceModel.OperationContract(Action = "http://tempuri.org/ILicenseInterface/GetAllProductNames", ReplyAction = "http://tempuri.org/ILicenseInterface/GetAllProductNamesResponse")]
        string GetAllProductNames();
    }
}
