using System.Json;

namespace PlayerOOB.UI.Service.ServiceInterface
{
    /// <summary>
    /// Texts of the interface by key, for one region at a time.
    /// </summary>
    public interface ITranslateService
    {
        string Translate(string key);

        void SetForRegion(string region);

        void SetForResponseRegion(string metadata, string region);

        void ChangeForRegion(string region);

        JsonValue Get();

        void Set(string keysValues);
    }
}
