using FB2Lib;
using FB2Lib.HeaderItems;

using Microsoft.Extensions.Caching.Memory;

namespace FB2LibDB.Cache
{
	/// <summary>
	/// Caches authors, books and sessions in front of the current plugin; updates and deletes evict
	/// the entry first, then go to the database.
	/// </summary>
	public class NWMemoryCache(FB2LibDB DB)
	{
		/// <summary>
		/// Every entry is set with size 1, so each SizeLimit counts entries: 1024 authors, 4096
		/// books, 1024 sessions. Once a cache is full, new entries are not stored until compaction
		/// frees room.
		/// </summary>
		private readonly MemoryCache _authorsCache = new(new MemoryCacheOptions
		{
			SizeLimit = 1024
		});
		private readonly MemoryCache _booksCache = new(new MemoryCacheOptions
		{
			SizeLimit = 4096
		});
		private readonly MemoryCache _sessionCache = new(new MemoryCacheOptions
		{
			SizeLimit = 1024
		});
		private readonly FB2LibDB _DB = DB;

		/// <summary>
		/// The cache key is authorId alone, so the first getExtradata value decides what is cached;
		/// a later call with the other flag gets that same cached author.
		/// </summary>
		public AuthorType GetAuthor(int authorId, bool getExtradata)
		{
			// если кэш неактивен или в нем нет такой информации, то получим ее из курента
			if (!_authorsCache.TryGetValue(authorId, out AuthorType? result))
			{
				// получаем данные во внешней дб
				result = _DB._CurrentPlugin.GetAuthor(authorId, getExtradata);
				// Sliding expiration: each read pushes removal back another 10 minutes.
				var cacheEntryOptions = new MemoryCacheEntryOptions()
					.SetSize(1)
					.SetPriority(CacheItemPriority.Normal)
					.SetSlidingExpiration(TimeSpan.FromMinutes(10));
				// записываем их в кэш
				_authorsCache.Set(authorId, result, cacheEntryOptions);
			}
			return result;
		}

		public void UpdateAuthor(AuthorType author)
		{
			//Обновляем кэш и обновляем автора во внешней бд
			_DB._CurrentPlugin.UpdateAuthor(author);
			_authorsCache.Remove(author.Id);
		}

		public void DeleteAuthor(int authorId)
		{
			// удаляем автора из кэша и удаляем во внешней бд
			_DB._CurrentPlugin.DeleteAuthor(authorId);
			_authorsCache.Remove(authorId);
		}

		/// <summary>
		/// Keyed by bookId only, so a cached book keeps the options of the call that loaded it.
		/// </summary>
		public FB2File GetBook(int bookId, GetBookOptions options)
		{
			// если кэш неактивен или в нем нет такой информации, то получим ее из курента
			if (!_booksCache.TryGetValue(bookId, out FB2File? result))
			{
				// получаем данные во внешней дб
				result = _DB._CurrentPlugin.GetBook(bookId, options);
				var cacheEntryOptions = new MemoryCacheEntryOptions()
					.SetSize(1)
					.SetPriority(CacheItemPriority.Normal)
					.SetSlidingExpiration(TimeSpan.FromMinutes(5));
				// записываем их в кэш
				_booksCache.Set(bookId, result, cacheEntryOptions);
			}
			return result;
		}

		public void UpdateBook(ref FB2File book)
		{ 
			//Обновляем кэш и обновляем книгу во внешней бд
			_booksCache.Remove(book.ID);
			_DB.UpdateBookDescription(ref book);
		}

		public void DeleteBook(int bookId)
		{
			// удаляем книгу из кэша и удаляем во внешней бд
			_booksCache.Remove(bookId);
			_DB._CurrentPlugin.DeleteBook(bookId);
		}

		public UserSessionData? GetUserSessionData(Guid? token)
		{
			if (!token.HasValue)
				return null;
			// если кэш неактивен или в нем нет такой информации, то получим ее из курента
			if (!_sessionCache.TryGetValue(token, out UserSessionData? result))
			{
				// получаем данные во внешней дб
				result = _DB._CurrentPlugin.GetUserSessionData(token.Value);
				var cacheEntryOptions = new MemoryCacheEntryOptions()
					.SetSize(1)
					.SetPriority(CacheItemPriority.Normal)
					.SetSlidingExpiration(TimeSpan.FromMinutes(60));
				// записываем их в кэш
				_sessionCache.Set(token, result, cacheEntryOptions);
			}
			return result;
		}

		public void RemoveUserSessionData(Guid? token)
		{
			if (token.HasValue)
			{
				_sessionCache.Remove(token);
				_DB._CurrentPlugin.RemoveUserSessionData(token);
			}
		}

		/// <summary>
		/// Only books are cleared; cached authors and sessions stay.
		/// </summary>
		public void ClearCache()
		{
			_booksCache.Clear();
		}

		public void RemoveBookFromCache(int bookId)
		{
			_booksCache.Remove(bookId);
		}
	}
}
