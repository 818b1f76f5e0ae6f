// Stand-in for the game server: a socket.io 4 server answering the game's "msg" events (MessageData JSON {name, body}).
const { Server } = require('socket.io');
const crypto = require('crypto');

const port = parseInt(process.env.PORT || '8558', 10);
// The app config's ads switch sent to every session: USE_ADS=0 turns the game's ads off.
const useAds = parseInt(process.env.USE_ADS || '1', 10);
const io = new Server(port, { cors: { origin: '*' } });

// Players kept in memory, by playerId: the last CS_SAVE_PLAYER_INFO body of each, plus its countryCode.
const players = new Map();

// Leaderboard types (DialogLeaderBoardPrefab.LeaderBoardType) and the player field each ranks by.
const TYPE_FIELDS = ['coin', 'destroyedBlock', 'killedEnemy', 'totalScore', 'totalStar'];
const DEFAULT_PAGE_SIZE = 100;

function num(v) { return typeof v === 'number' && isFinite(v) ? v : 0; }

function initSession(body) {
  return {
    name: 'SC_INIT_SESSION',
    body: { status: 0, appConfig: { newAdsVersion32: 0, newAdsVersion64: 0, extData: '', useAds } },
  };
}

// A save without a playerId takes the one this connection was given before, else a new one.
function savePlayerInfo(body, session) {
  let playerId = typeof body.playerId === 'string' && body.playerId.length > 0 ? body.playerId : session.playerId;
  if (playerId === null) playerId = crypto.randomUUID();
  session.playerId = playerId;
  const old = players.get(playerId);
  // The game sends no country; a code sent in the body, or the one kept before, is used.
  const countryCode = body.countryCode || (old && old.countryCode) || '';
  players.set(playerId, { ...body, playerId, countryCode });
  return { name: 'SC_SAVE_PLAYER_INFO', body: { status: 0, playerId } };
}

function row(p, rank) {
  return {
    rank, playerId: p.playerId, playerName: p.name || '',
    coin: num(p.coin), destroyedBlock: num(p.destroyedBlock), killedEnemy: num(p.killedEnemy),
    totalScore: num(p.totalScore), totalStar: num(p.totalStar), countryCode: p.countryCode || '',
  };
}

function getLeaderBoard(body) {
  const type = body.type;
  const global = body.global !== false;
  const reply = (b) => ({ name: 'SC_GET_LEADER_BOARD', body: { type, global, ...b } });
  const field = Number.isInteger(type) ? TYPE_FIELDS[type] : undefined;
  if (field === undefined) {
    return reply({ status: 1, msg: 'unknown leaderboard type: ' + JSON.stringify(type), list: [], myItem: null });
  }
  const me = body.playerId ? players.get(body.playerId) : undefined;
  // Local: the requested countryCode, else the requester's own.
  const country = body.countryCode || (me && me.countryCode) || '';
  let all = [...players.values()];
  if (!global) all = all.filter((p) => (p.countryCode || '') === country);
  // Highest first; ties keep the order players were first saved in.
  all.sort((a, b) => num(b[field]) - num(a[field]));
  const ranked = all.map((p, i) => row(p, i + 1));
  const pageSize = body.pageSize > 0 ? body.pageSize : DEFAULT_PAGE_SIZE;
  const page = body.page > 0 ? body.page : 1;
  const list = ranked.slice((page - 1) * pageSize, page * pageSize);
  const myItem = me ? ranked.find((r) => r.playerId === me.playerId) || null : null;
  return reply({ status: 0, list, myItem });
}

const handlers = {
  CS_INIT_SESSION: initSession,
  CS_SAVE_PLAYER_INFO: savePlayerInfo,
  CS_GET_LEADER_BOARD: getLeaderBoard,
};

io.on('connection', (socket) => {
  console.log('connect', socket.id);
  const session = { playerId: null };
  socket.on('msg', (arg) => {
    let data;
    try {
      // The game emits the MessageData as a JSON string; an object is accepted too.
      data = typeof arg === 'string' ? JSON.parse(arg) : arg;
    } catch (e) {
      console.log('bad msg', arg);
      return;
    }
    if (!data || typeof data.name !== 'string') {
      console.log('bad msg', arg);
      return;
    }
    console.log('<-', data.name, JSON.stringify(data.body));
    const handler = handlers[data.name];
    if (!handler) {
      console.log('no handler for', data.name);
      return;
    }
    const out = handler(data.body || {}, session);
    console.log('->', out.name, JSON.stringify(out.body));
    socket.emit('msg', out);
  });
  socket.on('disconnect', (reason) => console.log('disconnect', socket.id, reason));
});

console.log('game server stand-in listening on port ' + port);
