namespace PlayerOOB.Config
{
    /// <summary>
    /// Keys del APA
    /// </summary>
    public static class APAKeys
    {
        /// <summary>
        /// Boton Sincronizar
        /// </summary>
        public const string AppBtnSync = "app_btn_sync";
        
        /// <summary>
        /// Texto para indicar sync downloading
        /// </summary>
        public const string AppSync = "app_sync";

        /// <summary>
        /// Boton Ver Video
        /// </summary>
        public const string AppVideoBtnPlay = "app_video_btn_play";

        /// <summary>
        /// Boton Pausa del video
        /// </summary>
        public const string AppVideoBtnPause = "app_video_btn_pause";

        /// <summary>
        /// Boton para decargar videos en modo pausa
        /// </summary>
        public const string AppVideoBtnResume = "app_video_btn_resume";

        /// <summary>
        /// Boton Renovar
        /// </summary>
        public const string AppVideoBtnRenew = "app_video_btn_renew";

        /// <summary>
        /// Boton Descargar
        /// </summary>
        public const string AppVideoBtnDownloading = "app_video_btn_downloading";

        /// <summary>
        /// Fecha de adquisión
        /// </summary>
        public const string AppVideoAdquisitionDate = "app_video_adquisitionDate";

        /// <summary>
        /// Fecha y Hora de expiración
        /// </summary>
        public const string AppVideoExpiratedDate = "video_expiratedDate";

        /// <summary>
        /// Hora de expiración
        /// </summary>
        public const string AppVideoExpiratedAt = "video_expiratedAt";

        /// <summary>
        /// Mensaje para indicar el porcentaje de descarga
        /// </summary>
        public const string AppVideoSyncMessage = "app_video_sync_message";

        /// <summary>
        /// Season
        /// </summary>
        public const string Season = "app_video_season";

        /// <summary>
        /// Episode
        /// </summary>
        public const string Episode = "app_video_episode";

        /// <summary>
        /// Tab o Pestaña por la que fue descargado el video
        /// </summary>
        public const string AppTab = "app_tab";

        /// <summary>
        /// Mensaje para el limite de descargas por briefcase
        /// </summary>
        public const string AppDownloadRaiseLimitBriefcase = "brief_dwnlds_maxlimit";

        /// <summary>
        /// Boton Iniciar Session
        /// </summary>
        public const string HeaderLoginBtnLogin = "headerlogin_btn_login";

        /// <summary>
        /// Mensaje de sincronización
        /// </summary>
        public const string HeaderLoginMessageSync = "headerlogin_message_sync";

        /// <summary>
        /// Boton Desconectar
        /// </summary>
        public const string HeaderLoginBtnLogout = "headerlogin_btn_logout";

        /// <summary>
        /// Boton Iniciar Session
        /// </summary>
        public const string LoginBtnIntro = "login_btn_intro";

        /// <summary>
        /// Mensaje de cargando 
        /// </summary>
        public const string Loading = "loading";

        /// <summary>
        /// Mensaje cuando es error en el email
        /// </summary>
        public const string LoginErrorMail = "login_error_mail";

        /// <summary>
        /// Mensaje cuando es error en el password
        /// </summary>
        public const string LoginErrorPassword = "login_error_password";
        
        /// <summary>
        /// Titulo de login
        /// </summary>
        public const string LoginTitle = "login_title";

        /// <summary>
        /// Info
        /// </summary>
        public const string LoginInfo = "login_info";

        /// <summary>
        /// Info2
        /// </summary>
        public const string LoginInfo2 = "login_info2";
        
        /// <summary>
        /// Mensaje para el input
        /// </summary>
        public const string LoginInputMail = "login_input_mail";

        /// <summary>
        /// Mensaje para el password
        /// </summary>
        public const string LoginInputPassword = "login_input_password";

        /// <summary>
        /// Mensaje de ayuda para mail
        /// </summary>
        public const string LoginInputMailHelp = "login_input_mail_help";

        /// <summary>
        /// Mensaje de ayuda para password
        /// </summary>
        public const string LoginInputPasswordHelp = "login_input_password_help";

        /// <summary>
        /// Texto del checkbox
        /// </summary>
        public const string LoginKeepAlive = "login_keepalive";

        /// <summary>
        /// Boton para entrar en modo offline
        /// </summary>
        public const string LoginBtnOffline = "login_btn_offline";
        
        /// <summary>
        /// Aviso de pause trailer
        /// </summary>
        public const string PausePlayerTitle = "pauseplayer_title";

        /// <summary>
        /// Aviso de pause trailer Subtitulado
        /// </summary>
        public const string PausePlayerSub = "pauseplayer_sub";

        /// <summary>
        /// Aviso de pause trailer Dublado
        /// </summary>
        public const string PausePlayerDub = "pauseplayer_dub";
        
        /// <summary>
        /// Aviso de duracion
        /// </summary>
        public const string PausePlayerDuration = "pauseplayer_duration";

        /// <summary>
        /// Mensaje cuando al momento de descargar se responde purchase.type sell
        /// </summary>
        public const string MessageDescriptionPurchaseCountdown = "message_description_purchase_countdown";

        /// <summary>
        /// Licencia expirada, titulo
        /// </summary>
        public const string MessageTitleExpiredRent = "message_title_expiredrent";

        /// <summary>
        /// Licencia expirada, mensaje
        /// </summary>
        public const string MessageDescriptionExpiredRent = "message_description_expiredrent";

        /// <summary>
        /// Titulo cuando aun esta descargando
        /// </summary>
        public const string MessageTitleStillDownloading = "message_title_stilldownloading";

        /// <summary>
        /// Mensaje cuando aun esta descargando la pelicula, cuando purchase.type es sell
        /// </summary>
        public const string MessageDescriptionStillDownloadingPurchaseTypeSell = "message_description_stilldownloading_purchasetypesell";

        /// <summary>
        /// Mensaje cuando aun esta descargando la pelicula
        /// </summary>
        public const string MessageDescriptionStillDownloading = "message_description_stilldownloading";

        /// <summary>
        /// Mensaje cundo es acutalizada la libreria, ya no hay espacio
        /// </summary>
        public const string MessageTitleUpgrade = "message_title_upgrade";

        /// <summary>
        /// Mensaje cundo es acutalizada la libreria, ya no hay espacio
        /// </summary>
        public const string MessageDescriptionUpgrade = "message_description_upgrade";
        
        /// <summary>
        /// Titulo para indicar el aumento del limit de descargas en el design smarttv
        /// </summary>
        public const string MessageTitlePurchaseAttachRaiseLimit = "message_title_purchaseattachraiselimit";

        /// <summary>
        /// Mensaje para indicar el aumento del limit de descargas en el design smarttv
        /// </summary>
        public const string MessageDescriptionPurchaseAttachRaiseLimit = "message_description_purchaseattachraiselimit";

        /// <summary>
        /// Titulo para indicar el aumento del limit de descargas en modo app
        /// </summary>
        public const string MessageTitleAttachRaiseLimit = "message_title_attachraiselimit";

        /// <summary>
        /// Mensaje para indicar el aumento del limit de descargas en modo app
        /// </summary>
        public const string MessageDescriptionAttachRaiseLimit = "message_description_attachraiselimit";

        /// <summary>
        /// Error al momento de adquirir la licencia
        /// </summary>
        public const string MessageTitleLicenseAcquisitionProblem = "message_title_licenseacquisitionproblem";

        /// <summary>
        /// Error al momento de adquirir la licencia
        /// </summary>
        public const string MessageDescriptionLicenseAcquisitionProblem = "message_description_licenseacquisitionproblem";

        /// <summary>
        /// Error Generico
        /// </summary>
        public const string MessageTitleGeneric = "message_title_generic";

        /// <summary>
        /// Error Generico
        /// </summary>
        public const string MessageDescriptionGeneric = "message_description_generic";
        
        /// <summary>
        /// Aviso de borrado
        /// </summary>
        public const string MessageTitleDelete = "message_title_delete";

        /// <summary>
        /// Aviso de borrado
        /// </summary>
        public const string MessageDescriptionDelete = "message_description_delete";

        /// <summary>
        /// Aviso de sesion repetida
        /// </summary>
        public const string MessageTitleAlreadyRunning = "message_title_alreadyrunning";

        /// <summary>
        /// Mensaje de sesion repetida
        /// </summary>
        public const string MessageDescriptionAlreadyRunning = "message_description_alreadyrunning";
        
        /// <summary>
        /// Titulo de sin internet
        /// </summary>
        public const string MessageTitleNoConection = "message_title_noconection";
        
        /// <summary>
        /// Mensaje de sin internet
        /// </summary>
        public const string MessageDescriptionNoConection = "message_description_noconection";

        /// <summary>
        /// Titulo de login con error
        /// </summary>
        public const string MessageTitleLoginError = "message_title_loginerror";
        
        /// <summary>
        /// Mensaje de login con error
        /// </summary>
        public const string MessageDescriptionLoginError = "message_description_loginerror";
        
        /// <summary>
        /// Titulo de sync no hay elementos por sincronizar
        /// </summary>
        public const string MessageTitleSyncEmpty = "message_title_syncempty";
        
        /// <summary>
        /// Mensaje de sync no hay elementos por sincronizar
        /// </summary>
        public const string MessageDescriptionSyncEmpty = "message_description_syncempty";

        /// <summary>
        /// Titulo de sync no hay elementos por descargar
        /// </summary>
        public const string MessageTitleSyncAllDownloaded = "message_title_syncalldownloaded";

        /// <summary>
        /// Mensaje de sync no hay elementos por descargar
        /// </summary>
        public const string MessageDescriptionSyncAllDownloaded = "message_description_syncalldownloaded";

        /// <summary>
        /// Titulo de recordatorio
        /// </summary>
        public const string MessageTitleRemember = "message_title_remember";

        /// <summary>
        /// Mensaje de recordatorio
        /// </summary>
        public const string MessageDescriptionRemember = "message_description_remember";

        /// <summary>
        /// Texto del boton ver en el browser
        /// </summary>
        public const string MessageBtnViewOnBrowser = "message_btn_viewonbrowser";
        
        /// <summary>
        /// Texto del bonton ir a mis dispositivos
        /// </summary>
        public const string MessageBtnMyDevices = "message_btn_mydevices";

        /// <summary>
        /// Texto del boton continuar
        /// </summary>
        public const string MessageBtnContinue = "message_btn_continue";

        /// <summary>
        /// Texto boton cancelar
        /// </summary>
        public const string MessageBtnCancel = "message_btn_cancel";

        /// <summary>
        /// Texto del boton ok
        /// </summary>
        public const string MessageBtnOk = "message_btn_ok";

        /// <summary>
        /// Mensaje de No
        /// </summary>
        public const string MessageBtnNo = "message_btn_no";

        /// <summary>
        /// Mensaje de yes
        /// </summary>
        public const string MessageBtnYes = "message_btn_yes";

        /// <summary>
        /// Mensaje el usuario ya alcanzo el limite
        /// </summary>
        public const string MessageTitleDownloadRaiseLimit = "brief_dwnlds_center_limit_error_title";

        /// <summary>
        /// Mensaje cuando el usuario alcanza el limite
        /// </summary>
        public const string MessageDescriptionDownloadRaiseLimit = "brief_dwnlds_center_limit_error_text";
    }

    /// <summary>
    /// Codigos de error del API
    /// </summary>
    public static class APIErrorCode
    {
        /// <summary>
        /// Error en attach de cuenta, ya se alcanzo elevacion de limite
        /// </summary>
        public const string AccountAttachRaiseLimit = "attach_error_accountattachraiselimit";

        /// <summary>
        /// Error en la compra
        /// </summary>
        public const string PurchaseAttachRaiseLimit = "attach_error_purchaseattachraiselimit";

        /// <summary>
        /// Cuando el PRCODE es original y el codigo de respuesta es 2
        /// </summary>
        public const string MediaNotPurchase = "media_not_purchase";

        /// <summary>
        /// Cuando el API NO REGRESA PRCODE, pero supuestamente el codigo es 2
        /// </summary>
        public const string MediaNotPurchaseCode = "PLY_PLY_00007";
    }
}
