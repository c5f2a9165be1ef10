// Пространства имён, которые называют using-и частей программы; из них ничего не используется
namespace audit { }
namespace eLib { }
namespace Library { }
namespace main { }
