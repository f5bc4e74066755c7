namespace PlayerOOB.Config
{
    /// <summary>
    /// Contendra las direcciones de los proveedores
    /// </summary>
    public class ProviderUri
    {
        /// <summary>
        /// Direccion del origen para el hash de la seguridad
        /// </summary>
        public string OriginUriXap { get; set; }
        
        /// <summary>
        /// Proveedor de datos
        /// </summary>
        public string DataProvider { get; set; }
        
        /// <summary>
        /// Microframework WebApi
        /// </summary>
        public string MicroFwk { get; set; }
        
        /// <summary>
        /// Archivo de configuracion APA
        /// </summary>
        public string Apa { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ProviderUri()
        {

        }
        
        /// <summary>
        /// Constructor inicializado
        /// </summary>
        public ProviderUri(string originurixap, string dataprovider, string microfwk, string apa)
        {
            // Values are stored as given, with no check. A null or empty address passes straight
            // through to CurrentConfig, which reads these properties once, when its static fields
            // are initialized.
            this.OriginUriXap = originurixap;
            this.DataProvider = dataprovider;
            this.MicroFwk = microfwk;
            // CurrentConfig appends "apa/metadata" directly to Apa, so this address must end with
            // a slash.
            this.Apa = apa;
        }
    }
}
