// For the DWG library's replacement: prints a drawing's model-space lines, circles and arcs.
import { readFileSync } from 'fs';
import { LibreDwg, Dwg_File_Type } from '@mlightcad/libredwg-web';

const lib = await LibreDwg.create();
const data = lib.dwg_read_data(readFileSync(process.argv[2]), Dwg_File_Type.DWG);
const db = lib.convert(data);
const space = db.tables.BLOCK_RECORD.entries.find(block => block.name === '*Model_Space');
if (!space) process.exit(1);
const xyz = p => [p.x, p.y, p.z];
for (const e of space.entities) {
  if (e.type === 'LINE') console.log('LINE', ...xyz(e.startPoint), ...xyz(e.endPoint));
  if (e.type === 'CIRCLE') console.log('CIRCLE', ...xyz(e.center), e.radius);
  if (e.type === 'ARC') console.log('ARC', ...xyz(e.center), e.radius, e.startAngle, e.endAngle);
}
