// Registers every scene: each one is built in code as its scene file would hold it.
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        public static void RegisterAll()
        {
            RegisterStart();
            RegisterHome();
            RegisterWorlds();
            RegisterQr();
            RegisterOther();
            // Their code is not part of this program: registered empty.
            Engine.RegisterScene("voicescene", () => { });
            Engine.RegisterScene("PetMode", () => { });
            Engine.RegisterScene("Browse", () => { });
        }

        static partial void RegisterStart();
        static partial void RegisterHome();
        static partial void RegisterWorlds();
        static partial void RegisterQr();
        static partial void RegisterOther();
    }
}
