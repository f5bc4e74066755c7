namespace PlayerOOB.Config
{
    /// <summary>
    /// Contendra las direcciones de los proveedores
    /// </summary>
    public static class CurrentConfig
    {
        /// <summary>
        /// Origen de seguridad
        /// </summary>
        private static readonly ProviderUri Provider = new ProviderUri
            (
                originurixap: "http://www.videoportal.example/fe/sitesplus/sk_portal/swf/PlayerSSV3.est.xap",

                dataprovider: "http://start-web.videoportal.example/apis/dataprovider/",

                microfwk: "http://mfwkweb-api.videoportal.example/services/",

                apa: "http://mfwkweb-api.videoportal.example/services/"
            );

        /// <summary>
        /// Direccion del origen para el hash de la seguridad
        /// </summary>
        public static readonly string OriginUriXap = Provider.OriginUriXap;
        
        /// <summary>
        /// Proveedor de datos
        /// </summary>
        public static readonly string DataProvider = Provider.DataProvider;
        
        /// <summary>
        /// Microframework WebApi
        /// </summary>
        public static readonly string MicroFwk = Provider.MicroFwk;
        
        /// <summary>
        /// Archivo de configuracion APA
        /// </summary>
        public static readonly string Apa = Provider.Apa;
        
        /// <summary>
        /// Direccion default
        /// </summary>
        public static readonly string ApaUriDefaultRegion = string.Format("{0}apa/metadata?sessionKey={1}-{2}", Apa, Apa_SessionKey, RegionDefault);

        /// <summary>
        /// Ruta donde se pueden consultar los dispositivos en el browser
        /// </summary>
        public const string PathMyDevices = "/home/user.php?micuentafull#micuentadevices";
        
        /// <summary>
        /// Identificador de dominio:
        /// Se usa para que el mismo usuario pueda ingresar con diferenes credenciales a diferentes SITES
        /// </summary>
        public const string DomainIdentity = "";
        
        /// <summary>
        /// Parametros de configuracion del API
        /// </summary>
        public const string ApiVersion = "v5.86";

        /// <summary>
        /// Tiempo para refresh del token en el API
        /// </summary>
        public const string ApiRefresh_Time = "60";
        
        /// <summary>
        /// Id de la aplicacion
        /// </summary>
        public const string Authpn = "YOUR_APP_ID";

        /// <summary>
        /// SecretKey de seguridad de la aplicacion
        /// </summary>
        public const string Authpt = "YOUR_APP_SECRET";
        
        /// <summary>
        /// Determina si la respuesta esta encriptada
        /// Si esta encriptada la respuesta, entonces se encripta la petición [true]
        /// Caso contrario la peticion se envia sin ser encriptada [false]
        /// </summary>
        public const bool IsResponseEncrypted = true;

        /// <summary>
        /// Tiempo en segundos para recuperar las licencias desconocidas
        /// </summary>
        public const int SecondTimer = 900;

        /// <summary>
        /// Limit de descargas en simultaneo
        /// </summary>
        public const int VideoDownloadingCountLimit = 2;

        /// <summary>
        /// El integrador solo tiene dispositivos autenticados mediante un users_id, en este modo no se permite la utenticación anonima
        /// </summary>
        public const bool AnonymousAuthentication = false;

        /// <summary>
        /// Tipo de formato
        /// </summary>
        public const string FormatType_Briefcase = "briefcase";

        /// <summary>
        /// Limit de descargas por usuario
        /// </summary>
        public const int DownloadRaiseLimitBriefcaseDefault = 5;

        /// <summary>
        /// Region por defecto
        /// </summary>
        public const string RegionDefault = "mexico";

        /// <summary>
        /// Llave de session del APA
        /// </summary>
        public const string Apa_SessionKey = "YOUR_APA_SESSION_KEY";

        /// <summary>
        /// Tiempo en segundos que se mostrara un mensaje en pantalla
        /// </summary>
        public const int ShowTimeMessage = 10;
    }
}
