using System;
using System.Runtime.Serialization;

namespace Scout.Infrastructure
{
    /// <summary>
    /// Представляет четырехкомпонентный номер версии ПО Scout.
    /// </summary>   
    [DataContract]
    public struct ScoutVersion : IComparable, IEquatable<ScoutVersion>
    {
        /// <summary>
        /// Zero components are left out of the serialized form; on reading, a missing member stays
        /// 0, so the value still round-trips.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int Major { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        public int Minor { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        public int Build { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        public int Revision { get; private set; }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref=" ScoutVersion" /> указанных основного, 
        /// дополнительного, номера сборки и номера редакции.
        /// </summary>
        /// <param name="major">Основной номер версии.</param>
        /// <param name="minor">Дополнительный компонент номера версии.</param>
        /// <param name="build">Номер сборки.</param>
        /// <param name="revision">Номер редакции.</param>
        public ScoutVersion(int major = 0, int minor = 0, int build = 0, int revision = 0) : this()
        {
            // Unlike the Version overload, nothing is clamped here; the Version property throws
            // ArgumentOutOfRangeException for any negative component stored this way.
            Major = major;
            Minor = minor;
            Revision = revision;
            Build = build;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ScoutVersion" /> из указанного объекта 
        /// <see cref=" Version"/>.
        /// </summary>
        /// <param name="version">Версия, которую необходимо скопировать.</param>
        public ScoutVersion(Version version) : this()
        {
            // Version reports -1 for an undefined Build or Revision, and these become 0, so "1.2"
            // turns into 1.2.0.0. A null version throws NullReferenceException.
            Major = version.Major < 0 ? 0 : version.Major;
            Minor = version.Minor < 0 ? 0 : version.Minor;
            Build = version.Build < 0 ? 0 : version.Build;
            Revision = version.Revision < 0 ? 0 : version.Revision;
        }

        /// <summary>
        /// Предоставляет контейнер класса <see cref="Version" />.
        /// </summary>
        public Version Version
        {
            get
            {
                return new Version(Major, Minor, Build, Revision);
            }
        }

        /// <summary>
        /// Преобразование строки версиии в структуру <see cref="ScoutVersion"/>.
        /// </summary>
        /// <param name="text">Строковое представление версии.</param>
        /// <param name="version">При возвращении содержит <see cref="ScoutVersion"/>, эквивалентный числам версии, указанным в 
        /// <paramref name="text"/>, или версию 0.0.0.0, если разбор не выполнен.</param>
        /// <returns>true, если строка <paramref name="text"/> была преобразована в <paramref name="version"/> или false, если строка <paramref name="text"/> 
        /// не была преобразована.</returns>
        public static bool TryParse(String text, out ScoutVersion version)
        {
            Version parsedVersion;
            var result = Version.TryParse(text, out parsedVersion);
            if (result)
            {
                // Goes through the implicit conversion below, so -1 components of the parsed value
                // become 0.
                version = parsedVersion;
                return result;
            }

            version = new ScoutVersion();
            return result;
        }

        /// <summary>
        /// Преобразует значение этого экземпляра в его эквивалентное строковое представление.
        /// </summary>
        /// <returns> Строковое представление значений основного, дополнительного, номера сборки и номера редакции 
        /// текущего значения <see cref="ScoutVersion"/>, где каждый компонент разделен точкой (.).</returns>
        public override String ToString()
        {
            return Version.ToString();
        }

        #region IComparable and equality comparer interfaces implementation.

        /// <summary>
        /// Compares component by component, Major first, and the first difference decides. obj must
        /// be a boxed ScoutVersion: null throws NullReferenceException and any other type throws
        /// InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            var other = (ScoutVersion)obj;
            var result = Major.CompareTo(other.Major);
            if (result != 0)
                return result;

            result = Minor.CompareTo(other.Minor);
            if (result != 0)
                return result;

            result = Build.CompareTo(other.Build);
            if (result != 0)
                return result;

            result = Revision.CompareTo(other.Revision);
            return result;
        }

        /// <summary>
        /// Оператор неявного приведения типа <see cref="ScoutVersion"/> в <see cref="Version"/>.
        /// </summary>
        /// <param name="version">Версия в формате <see cref="ScoutVersion"/>.</param>
        public static implicit operator Version(ScoutVersion version)
        {
            return version.Version;
        }

        /// <summary>
        /// Оператор неявного приведения типа <see cref="Version"/> в <see cref="ScoutVersion"/>.
        /// </summary>
        /// <param name="version">Версия в формате <see cref="Version"/>.</param>
        public static implicit operator ScoutVersion(Version version)
        {
            return new ScoutVersion(version);
        }

        public override bool Equals(Object obj)
        {
            return obj is ScoutVersion && Equals((ScoutVersion)obj);
        }

        public bool Equals(ScoutVersion other)
        {
            // Consistent with CompareTo: true exactly when CompareTo returns 0.
            return Major == other.Major && Minor == other.Minor && Build == other.Build && Revision == other.Revision;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = Major;
                hashCode = (hashCode * 397) ^ Minor;
                hashCode = (hashCode * 397) ^ Build;
                hashCode = (hashCode * 397) ^ Revision;
                return hashCode;
            }
        }

        public static bool operator <(ScoutVersion version1, ScoutVersion version2)
        {
            return version1.CompareTo(version2) < 0;
        }

        public static bool operator >(ScoutVersion version1, ScoutVersion version2)
        {
            return version1.CompareTo(version2) > 0;
        }

        public static bool operator <=(ScoutVersion version1, ScoutVersion version2)
        {
            return version1.CompareTo(version2) <= 0;
        }

        public static bool operator >=(ScoutVersion version1, ScoutVersion version2)
        {
            return version1.CompareTo(version2) >= 0;
        }

        #endregion        
    }
}
