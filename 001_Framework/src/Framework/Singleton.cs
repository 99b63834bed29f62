/*
 * Gives each T one shared instance. It is created with the parameterless constructor on the first
 * read of Instance and returned on every later read.
 */
namespace Framework
{
    /// <summary>
    /// 普通类的单例：第一次取 Instance 时创建
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                }
                return instance;
            }
        }
    }
}
