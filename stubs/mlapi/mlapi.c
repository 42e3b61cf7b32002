/*
 * Stand-in for the native mlapi.dll that LanleFen's mlapi.cs calls by P/Invoke (the real card and
 * catalogue library cannot be had). Memory cards are folders; the catalogue comes from the content
 * server stand-in. Exactly the functions mlapi.cs declares, with its struct layouts (UTF-16 strings).
 *
 * Settings: a key=value file named by the environment variable MLAPI_CONFIG, else mlapi.conf beside
 * this library. Keys: cards (card folders separated by ';'), version (map data version, default
 * 2.0.0), lockfile (default /tmp/mlapi-<uid>.lock). Each card folder holds phone.txt (model,
 * maps_version, optional quota, ...). Paths on a card: maps/ (diskcache), fonts/ (ttfpath), voices/.
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <sys/stat.h>
#include <sys/statvfs.h>
#include <unistd.h>

typedef uint16_t wchar16;

typedef struct {
	wchar16 root[260], qf_path[260], volume_name[260];
	int64_t total_bytes, free_bytes, quota;
} DriveInfo;

#define URLLEN 8192
typedef struct {
	wchar16 name[URLLEN], url[URLLEN], version[URLLEN], description[URLLEN], type[URLLEN], language[URLLEN], md5[URLLEN];
	uint64_t download_size, content_size;
	uint32_t id, parent_id, has_children;
} URLInfo;

typedef struct { uint32_t major, minor, feature, build, house_polys; } VersionInfo;

enum { F_ID, F_PARENT, F_TYPE, F_NAME, F_URL, F_VERSION, F_DESC, F_LANG, F_MD5, F_SIZE, F_CSIZE, F_COUNT };
static const char *field_names[F_COUNT] = { "id", "parent", "type", "name", "url", "version", "description", "language", "md5", "size", "contentsize" };
typedef struct { char *f[F_COUNT]; } Record;

static char card[4096];
static char server[2048];
static Record *records;
static uint32_t record_count;
static int lock_fd = -1;

/* Reads key from a key=value file into out; returns 1 when found. */
static int read_key(const char *file, const char *key, char *out, size_t size)
{
	FILE *f = fopen(file, "r");
	char line[8192];
	size_t klen = strlen(key);
	int found = 0;
	if (!f)
		return 0;
	while (!found && fgets(line, sizeof line, f)) {
		line[strcspn(line, "\r\n")] = 0;
		if (strncmp(line, key, klen) == 0 && line[klen] == '=') {
			snprintf(out, size, "%s", line + klen + 1);
			found = 1;
		}
	}
	fclose(f);
	return found;
}

static int setting(const char *key, char *out, size_t size)
{
	char file[4096];
	const char *env = getenv("MLAPI_CONFIG");
	Dl_info info;
	if (env && *env)
		snprintf(file, sizeof file, "%s", env);
	else if (dladdr((void *)setting, &info) && info.dli_fname) {
		snprintf(file, sizeof file, "%s", info.dli_fname);
		char *slash = strrchr(file, '/');
		snprintf(slash ? slash + 1 : file, sizeof file - (slash ? (size_t)(slash + 1 - file) : 0), "mlapi.conf");
	} else
		return 0;
	return read_key(file, key, out, size);
}

static int phone_key(const char *root, const char *key, char *out, size_t size)
{
	char file[4200];
	snprintf(file, sizeof file, "%s/phone.txt", root);
	return read_key(file, key, out, size);
}

/* UTF-8 to UTF-16 with a terminating 0, at most size units in all. */
static void to_utf16(wchar16 *out, size_t size, const char *s)
{
	size_t n = 0;
	const unsigned char *p = (const unsigned char *)(s ? s : "");
	while (*p && n + 1 < size) {
		uint32_t c = *p++;
		int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
		if (more)
			c &= 0x3F >> more;
		while (more-- && (*p & 0xC0) == 0x80)
			c = (c << 6) | (*p++ & 0x3F);
		if (c >= 0x10000) {
			if (n + 2 >= size)
				break;
			c -= 0x10000;
			out[n++] = 0xD800 | (c >> 10);
			c = 0xDC00 | (c & 0x3FF);
		}
		out[n++] = (wchar16)c;
	}
	out[n] = 0;
}

static void from_utf16(char *out, size_t size, const wchar16 *s)
{
	size_t n = 0;
	for (; *s && n + 4 < size; s++) {
		uint32_t c = *s;
		if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
		if (c < 0x80)
			out[n++] = c;
		else if (c < 0x800) {
			out[n++] = 0xC0 | (c >> 6);
			out[n++] = 0x80 | (c & 0x3F);
		} else if (c < 0x10000) {
			out[n++] = 0xE0 | (c >> 12);
			out[n++] = 0x80 | ((c >> 6) & 0x3F);
			out[n++] = 0x80 | (c & 0x3F);
		} else {
			out[n++] = 0xF0 | (c >> 18);
			out[n++] = 0x80 | ((c >> 12) & 0x3F);
			out[n++] = 0x80 | ((c >> 6) & 0x3F);
			out[n++] = 0x80 | (c & 0x3F);
		}
	}
	out[n] = 0;
}

static int64_t dir_size(const char *path)
{
	struct stat st;
	int64_t total = 0;
	DIR *d;
	struct dirent *e;
	if (lstat(path, &st) != 0)
		return 0;
	if (!S_ISDIR(st.st_mode))
		return st.st_size;
	if (!(d = opendir(path)))
		return 0;
	while ((e = readdir(d))) {
		char child[4096];
		if (!strcmp(e->d_name, ".") || !strcmp(e->d_name, ".."))
			continue;
		snprintf(child, sizeof child, "%s/%s", path, e->d_name);
		total += dir_size(child);
	}
	closedir(d);
	return total;
}

static int remove_tree(const char *path)
{
	struct stat st;
	DIR *d;
	struct dirent *e;
	if (lstat(path, &st) != 0)
		return 0;
	if (S_ISDIR(st.st_mode) && (d = opendir(path))) {
		while ((e = readdir(d))) {
			char child[4096];
			if (!strcmp(e->d_name, ".") || !strcmp(e->d_name, ".."))
				continue;
			snprintf(child, sizeof child, "%s/%s", path, e->d_name);
			remove_tree(child);
		}
		closedir(d);
		return rmdir(path);
	}
	return unlink(path);
}

static int is_dir(const char *path)
{
	struct stat st;
	return stat(path, &st) == 0 && S_ISDIR(st.st_mode);
}

/* Capacity and free bytes: the phone.txt quota when given, else the folder's file system. */
static void card_space(const char *root, int64_t *total, int64_t *free_bytes, int64_t *quota)
{
	char q[64];
	struct statvfs vfs;
	*total = *free_bytes = *quota = 0;
	if (phone_key(root, "quota", q, sizeof q) && (*quota = atoll(q)) > 0) {
		*total = *quota;
		*free_bytes = *quota - dir_size(root);
		if (*free_bytes < 0)
			*free_bytes = 0;
	} else if (statvfs(root, &vfs) == 0) {
		*total = (int64_t)vfs.f_blocks * vfs.f_frsize;
		*free_bytes = (int64_t)vfs.f_bavail * vfs.f_frsize;
	}
}

static void version_setting(VersionInfo *vi)
{
	char v[64] = "2.0.0";
	setting("version", v, sizeof v);
	memset(vi, 0, sizeof *vi);
	sscanf(v, "%u.%u.%u", &vi->major, &vi->minor, &vi->feature);
	vi->house_polys = strchr(v, 'h') != NULL;
}

/* Fills drives[0..size) with the existing card folders of the cards setting; returns their count. */
int32_t mmc_get_drives(DriveInfo *drives, int32_t size)
{
	char cards[8192], *save = NULL, *root;
	int32_t count = 0;
	if (!setting("cards", cards, sizeof cards))
		return -3;
	for (root = strtok_r(cards, ";", &save); root; root = strtok_r(NULL, ";", &save)) {
		if (!*root || !is_dir(root))
			continue;
		if (drives && count < size) {
			DriveInfo *d = &drives[count];
			char model[260];
			memset(d, 0, sizeof *d);
			to_utf16(d->root, 260, root);
			to_utf16(d->qf_path, 260, root);
			if (!phone_key(root, "model", model, sizeof model)) {
				const char *base = strrchr(root, '/');
				snprintf(model, sizeof model, "%s", base && base[1] ? base + 1 : root);
			}
			to_utf16(d->volume_name, 260, model);
			card_space(root, &d->total_bytes, &d->free_bytes, &d->quota);
		}
		count++;
	}
	return count ? count : -3;
}

/* mode 1 asks: -14 when the card holds maps older than the library's version; mode 2 selects the
 * card and records the library's version as the card's maps_version. */
int32_t mmc_select_drive(DriveInfo *drive, int32_t update)
{
	char root[4096], maps[4200], cardv[64], line[8192], file[4200], tmp[4300];
	VersionInfo vi;
	unsigned a = 0, b = 0, c = 0;
	from_utf16(root, sizeof root, drive->root);
	if (!is_dir(root))
		return -3;
	version_setting(&vi);
	snprintf(maps, sizeof maps, "%s/maps", root);
	int old = phone_key(root, "maps_version", cardv, sizeof cardv) && sscanf(cardv, "%u.%u.%u", &a, &b, &c) >= 1
		&& (a != vi.major ? a < vi.major : b != vi.minor ? b < vi.minor : c < vi.feature)
		&& dir_size(maps) > 0;
	if (update == 1)
		return old ? -14 : 0;
	snprintf(card, sizeof card, "%s", root);
	if (old) {
		FILE *in, *out;
		snprintf(file, sizeof file, "%s/phone.txt", root);
		snprintf(tmp, sizeof tmp, "%s.tmp", file);
		if ((in = fopen(file, "r")) && (out = fopen(tmp, "w"))) {
			while (fgets(line, sizeof line, in))
				if (strncmp(line, "maps_version=", 13) != 0)
					fputs(line, out);
			fprintf(out, "maps_version=%u.%u.%u\n", vi.major, vi.minor, vi.feature);
			fclose(out);
			rename(tmp, file);
		}
		if (in)
			fclose(in);
	}
	return 0;
}

int32_t mmc_init_card(void)
{
	if (!*card)
		return -2;
	if (!is_dir(card))
		return -3;
	if (access(card, W_OK) != 0)
		return -11;
	return 0;
}

int32_t set_mmc_path(const char *path)
{
	snprintf(card, sizeof card, "%s", path ? path : "");
	return 0;
}

int64_t mmc_get_bytes_available(void)
{
	int64_t total, free_bytes, quota;
	if (mmc_init_card() != 0)
		return 0;
	card_space(card, &total, &free_bytes, &quota);
	return free_bytes;
}

/* Removes the maps the card holds (its maps folder). */
int32_t mmc_clear_maps(void)
{
	char maps[4200];
	int32_t err = mmc_init_card();
	if (err != 0)
		return err;
	snprintf(maps, sizeof maps, "%s/maps", card);
	remove_tree(maps);
	return is_dir(maps) ? -14 : 0;
}

int32_t set_server_url(const char *url)
{
	snprintf(server, sizeof server, "%s", url ? url : "");
	return 0;
}

void set_diskcache_size(uint32_t bytesize)
{
	(void)bytesize;
}

/* Holds an exclusive lock on the lock file for the life of the process; refuses a second copy. */
int32_t already_running(void)
{
	char file[4096];
	if (lock_fd >= 0)
		return 0;
	if (!setting("lockfile", file, sizeof file))
		snprintf(file, sizeof file, "/tmp/mlapi-%u.lock", (unsigned)getuid());
	lock_fd = open(file, O_RDWR | O_CREAT, 0600);
	if (lock_fd < 0)
		return 0;
	if (flock(lock_fd, LOCK_EX | LOCK_NB) != 0) {
		close(lock_fd);
		lock_fd = -1;
		return 1;
	}
	return 0;
}

static size_t url_encode(char *out, size_t size, const char *s)
{
	size_t n = 0;
	for (; s && *s && n + 4 < size; s++) {
		unsigned char c = *s;
		if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || strchr("-_.~", c))
			out[n++] = c;
		else
			n += sprintf(out + n, "%%%02X", c);
	}
	out[n] = 0;
	return n;
}

/* The content server's catalogue request: <server>catalog?pkg=&lang=&ver=&os= */
int32_t encode_request_url(const char *package_name, const char *language, const char *version, const char *os,
	wchar16 *buffer, uint64_t buffer_size)
{
	char url[8192], p[1024], l[1024], v[1024], o[1024];
	if (!*server || !buffer)
		return -1;
	url_encode(p, sizeof p, package_name);
	url_encode(l, sizeof l, language);
	url_encode(v, sizeof v, version);
	url_encode(o, sizeof o, os);
	snprintf(url, sizeof url, "%s%scatalog?pkg=%s&lang=%s&ver=%s&os=%s", server,
		server[strlen(server) - 1] == '/' ? "" : "/", p, l, v, o);
	if (strlen(url) + 1 > buffer_size)
		return -1;
	to_utf16(buffer, buffer_size, url);
	return 0;
}

static void free_records(void)
{
	for (uint32_t i = 0; i < record_count; i++)
		for (int f = 0; f < F_COUNT; f++)
			free(records[i].f[f]);
	free(records);
	records = NULL;
	record_count = 0;
}

/* Reads the catalogue answer: tab-separated, the first line naming the columns. */
int32_t decode_response(const uint8_t *data, uint64_t data_size)
{
	char *text, *save = NULL, *line;
	int column[64], columns = 0;
	free_records();
	if (!data)
		return -1;
	text = malloc(data_size + 1);
	memcpy(text, data, data_size);
	text[data_size] = 0;
	for (line = strtok_r(text, "\n", &save); line; line = strtok_r(NULL, "\n", &save)) {
		char *cell = line, *tab;
		int i = 0;
		line[strcspn(line, "\r")] = 0;
		if (!columns) {
			for (; cell && columns < 64; cell = tab ? tab + 1 : NULL, columns++) {
				if ((tab = strchr(cell, '\t')))
					*tab = 0;
				column[columns] = -1;
				for (int f = 0; f < F_COUNT; f++)
					if (!strcmp(cell, field_names[f]))
						column[columns] = f;
			}
			continue;
		}
		if (!*line)
			continue;
		records = realloc(records, (record_count + 1) * sizeof *records);
		Record *r = &records[record_count++];
		memset(r, 0, sizeof *r);
		for (; cell && i < columns; cell = tab ? tab + 1 : NULL, i++) {
			if ((tab = strchr(cell, '\t')))
				*tab = 0;
			if (column[i] >= 0)
				r->f[column[i]] = strdup(cell);
		}
	}
	free(text);
	return columns ? 0 : -1;
}

uint32_t url_get_url_num(void)
{
	return record_count;
}

void url_unmarshall_urls(URLInfo *urls, int32_t urls_size)
{
	for (int32_t i = 0; i < urls_size && (uint32_t)i < record_count; i++) {
		Record *r = &records[i];
		URLInfo *u = &urls[i];
		uint32_t id = r->f[F_ID] ? strtoul(r->f[F_ID], NULL, 10) : 0;
		to_utf16(u->name, URLLEN, r->f[F_NAME]);
		to_utf16(u->url, URLLEN, r->f[F_URL]);
		to_utf16(u->version, URLLEN, r->f[F_VERSION]);
		to_utf16(u->description, URLLEN, r->f[F_DESC]);
		to_utf16(u->type, URLLEN, r->f[F_TYPE]);
		to_utf16(u->language, URLLEN, r->f[F_LANG]);
		to_utf16(u->md5, URLLEN, r->f[F_MD5]);
		u->download_size = r->f[F_SIZE] ? strtoull(r->f[F_SIZE], NULL, 10) : 0;
		/* LanleFen downloads regions and voices: an area is no download of its own */
		u->content_size = r->f[F_CSIZE] && r->f[F_TYPE] && strcmp(r->f[F_TYPE], "Area") ? strtoull(r->f[F_CSIZE], NULL, 10) : 0;
		u->id = id;
		u->parent_id = r->f[F_PARENT] ? strtoul(r->f[F_PARENT], NULL, 10) : 0;
		u->has_children = 0;
		for (uint32_t j = 0; j < record_count; j++)
			if (records[j].f[F_PARENT] && strtoul(records[j].f[F_PARENT], NULL, 10) == id)
				u->has_children = 1;
	}
}

/* Card data strings: diskcache, ttfpath, voicefiles (paths on the card), language_id, voice_mode. */
static int data_string(const char *key, char *out, size_t size)
{
	if (!*card)
		return 0;
	if (!strcmp(key, "diskcache"))
		snprintf(out, size, "%s/maps", card);
	else if (!strcmp(key, "ttfpath"))
		snprintf(out, size, "%s/fonts", card);
	else if (!strcmp(key, "voicefiles"))
		snprintf(out, size, "%s/voices", card);
	else if (!strcmp(key, "language_id") || !strcmp(key, "voice_mode"))
		return phone_key(card, key, out, size);
	else
		return 0;
	return 1;
}

uint32_t get_data_string_length(const char *path_key)
{
	char value[4096];
	wchar16 wide[4096];
	if (!path_key || !data_string(path_key, value, sizeof value))
		return 0;
	to_utf16(wide, 4096, value);
	uint32_t n = 0;
	while (wide[n])
		n++;
	return n;
}

void get_data_string(const char *path_key, wchar16 *buffer, uint64_t buffer_length)
{
	char value[4096] = "";
	if (!buffer || !buffer_length)
		return;
	if (path_key)
		data_string(path_key, value, sizeof value);
	to_utf16(buffer, buffer_length + 1, value);
}

int32_t get_version_info(VersionInfo *vi)
{
	if (!vi)
		return 0;
	version_setting(vi);
	return 1;
}
